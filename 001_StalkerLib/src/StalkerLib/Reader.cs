/*
 * Wraps a BinaryReader as a bounded window that starts at the stream position seen at construction
 * and spans a given byte size. Typed reads advance the shared stream, while r_tell, r_seek, eof
 * and seek_to_end measure against the window start. open_chunk walks the window as a sequence of
 * chunks, each led by an id and size header.
 */
using System;
using System.IO;

namespace StalkerLib
{
    public class Reader
    {
        private BinaryReader _r;
        private UInt32 _size;
        private long _begin;

        public Reader(BinaryReader r, UInt32 size)
        {
            _r = r;
            _size = size;
            _begin = _r.BaseStream.Position;
        }
        public Reader(byte[] buf)
        {
            _r = new BinaryReader(new MemoryStream(buf));
            _size = (UInt32)buf.Length;
            _begin = _r.BaseStream.Position;
        }

        /// <summary>
        /// Collects characters up to a zero character, which is consumed but not returned;
        /// characters are decoded with the reader's encoding.
        /// </summary>
        public String r_sz()
        {
			String ret = "";
			char c;
			while((c = _r.ReadChar()) != 0)
				ret += c;
			CheckEnd();
			return ret;
		}
        /// <summary>
        /// Treats the field as a fixed run of size characters: with size 8 and the text "abc" then
        /// zero, four characters are read and four more skipped, so the stream always ends size
        /// characters on.
        /// </summary>
        public String r_s(int size)
        {
			String ret = "";
			int i = 0;
            while (i < size)
            {
                char c = _r.ReadChar();
                i++;
                if (c == 0)
                    break;
                ret += c;
            }
			while(i < size)
			{
                _r.ReadChar();
			    i++;
			}
			CheckEnd();
			return ret;
		}

        public uint r_u32()
        {
            UInt32 ret = _r.ReadUInt32();
            CheckEnd();
            return ret;
        }
        public Int32 r_s32()
        {
            Int32 ret = _r.ReadInt32();
            CheckEnd();
            return ret;
        }
        public UInt64 r_u64()
        {
            UInt64 ret = _r.ReadUInt64();
            CheckEnd();
            return ret;
        }

        public UInt16 r_u16()
        {
            UInt16 ret = _r.ReadUInt16();
            CheckEnd();
            return ret;
        }

        public Byte r_u8() {
		    Byte ret = _r.ReadByte();
		    CheckEnd();
		    return ret;
	    }

        public byte[] r_bytes(int n)
        {
		    byte[] ret = _r.ReadBytes(n);
		    CheckEnd();
		    return ret;
	    }

        public float r_float()
        {
            float ret = _r.ReadSingle();
            CheckEnd();
            return ret;
        }

        public Chunk open_chunk()
        {
            // Only a position exactly at the window end counts as no more chunks; the header read
            // here is two 32-bit words, id then size.
            if (_r.BaseStream.Position == _begin + _size)
            {
                return null;
            }
            Chunk c = new Chunk(_r.ReadUInt32(), _r.ReadUInt32(), _r);
            return c;
        }

        public long r_tell()
        {
            return _r.BaseStream.Position - _begin;
        }

        public void r_seek(long pos)
        {
            _r.BaseStream.Position = _begin + pos;
        }

        public long size()
        {
            return _size;
        }

        public void seek_to_end()
        {
            _r.BaseStream.Position = _begin + _size;
        }

        public void CheckEnd()
        {
            
        }

        public bool eof()
        {
            return (_r.BaseStream.Position >= _begin + _size);
        }

        /// <summary>
        /// Reads four rows of a vector and a float each, 64 bytes, in the same order
        /// Writer.w_matrix uses.
        /// </summary>
        public FMatrix r_matrix()
        {
            FMatrix m = new FMatrix();
            m.i = r_vec3();
            m._14 = r_float();
            m.j = r_vec3();
            m._24 = r_float();
            m.k = r_vec3();
            m._34 = r_float();
            m.c = r_vec3();
            m._44 = r_float();
            return m;
        }

        public FVector r_vec3()
        {
            return new FVector(_r);
        }

        /// <summary>
        /// Scans forward, closing each chunk whose Index differs with Close(false), and returns the
        /// first match, or null once the window runs out.
        /// </summary>
        public Chunk open_chunk(int id)
        {
            while (true)
            {
                Chunk c = open_chunk();
                if (c == null)
                {
                    return null;
                }
                if (c.Index == id)
                {
                    return c;
                }
                else
                {
                    c.Close(false);
                }
            }
        }
    }
}
