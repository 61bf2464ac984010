/*
 * Reads little-endian values, strings, vectors and matrices from a shared BinaryReader. Offsets
 * for seeking and telling are relative to the stream position when the packet was made.
 */
using System;
using System.IO;

namespace StalkerLib {
	public class Packet {
		private int _wPos;
		private BinaryReader _r;
		private long _base;

		public Packet(BinaryReader r) {
			this._r = r;
			// Recording the start position lets r_seek and r_tell work in packet-relative offsets.
			this._base = r.BaseStream.Position;
			this._wPos = 0;
		}


		public ushort r_begin() {
			return this.r_u16();
		}

		public bool r_eof()
		{
			return false;
		}

		/// <summary>
		/// Reads characters in the reader's encoding up to a zero character, which is consumed but
		/// not returned.
		/// </summary>
		public string r_sz()
		{
			string ret = "";
			while(true) {
				Char c = this._r.ReadChar();
				if(c == 0) break;
				ret += c;
			}
			return ret;
		}

		public ushort r_u16()
		{
			return this._r.ReadUInt16();
		}

		public byte r_u8()
		{
			return this._r.ReadByte();
		}

		public sbyte r_s8()
		{
			return this._r.ReadSByte();
		}

		public FVector r_vec3()
		{
			return new FVector(this._r);
		}

		public float r_float()
		{
			return this._r.ReadSingle();
		}

		public uint r_u32()
		{
			return this._r.ReadUInt32();
		}

		public int r_s32()
		{
			return this._r.ReadInt32();
		}

		public string skip_sz()
		{
			string ret = "";
			while(true) {
				Char c = this._r.ReadChar();
				if(c == 0) break;
				ret += c;
			}
			return ret;
		}

		public ulong r_u64()
		{
			return this._r.ReadUInt64();
		}

		public byte[] r_bytes(int count)
		{
			return this._r.ReadBytes(count);
		}

		/// <summary>
		/// Four vectors are read in order i, j, k, c as the first three columns of each row; the
		/// fourth column is filled as 0, 0, 0, 1.
		/// </summary>
		public FMatrix r_matrix()
		{
			return new FMatrix() {
				i = this.r_vec3(),
				_14 = 0.0f,
				j = this.r_vec3(),
				_24 = 0.0f,
				k = this.r_vec3(),
				_34 = 0.0f,
				c = this.r_vec3(),
				_44 = 1.0f
			};
		}

		public float r_angle8()
		{
			this.r_u8();
			return 0.0f;
		}

		public bool r_bool()
		{
			return this.r_u8() != 0;
		}

		public void r_seek(int offset)
		{
			// An offset of 0 returns to the packet start, not the stream start.
			this._r.BaseStream.Seek(this._base + offset, SeekOrigin.Begin);
		}

		public int r_tell()
		{
			// Throws when the distance from the packet start does not fit in an int.
			return Convert.ToInt32(this._r.BaseStream.Position - this._base);
		}

		public int w_tell()
		{
			return this._wPos;
		}

		public void w_u16(ushort value)
		{
		}
	}
}
