/*
 * Reads and writes one node of an AI level file in the layout that the file version selects.
 * Versions at or above AI_VERSION_10 carry separate Cover and LowCover words, while AI_VERSION_8
 * carries a single cover word. Create builds a node from the stream and Write emits it again, so
 * reading in one version and writing in the other converts between the two layouts.
 */
using System;
using System.IO;

namespace StalkerLib.LevelAi
{
    class AiNode
    {
        static byte st;
        AiLink Link;
        ushort Cover;
        ushort LowCover;
        ushort Plane;
        UInt32 PackedXZ;
        ushort PackedY;

        /// <summary>
        /// A version that is below AI_VERSION_10 and is neither AI_VERSION_8 nor AI_VERSION_3
        /// throws, so the caller must pass in the header's version.
        /// </summary>
        public static AiNode Create(BinaryReader r, UInt32 version)
        {
            AiNode n = new AiNode();
            if (version >= AiVersion.AI_VERSION_10)
            {
                n.ReadV10(r);
            }
            else if (version == AiVersion.AI_VERSION_8)
            {
                n.ReadV8(r);
            }
            else if (version == AiVersion.AI_VERSION_3)
            {
                FVector[] v = new FVector[7];
                for (int i = 0; i < v.Length; i++)
                    v[i] = FVector.Decompress(r.ReadUInt16());
                r.ReadBytes(5);
                byte n_ = r.ReadByte();
                if (n_ > st)
                {
                    st = n_;
                    Console.Write("{0} ", st);
                }
                UInt32[] ps = new UInt32[n_];
                for (int i = 0; i < n_; i++)
                    ps[i] = Convert.ToUInt32(r.ReadUInt16() + r.ReadByte() * 256*256);
            }
            else
            {
                throw new Exception(String.Format("unknown ai version={0}", version));
            }

            return n;
        }

        /// <summary>
        /// Anything below AI_VERSION_10 is written in the 21-byte V8 layout; V10 records are 23
        /// bytes, two more for the separate low cover word.
        /// </summary>
        public void Write(BinaryWriter w, uint version)
        {
            if (version >= AiVersion.AI_VERSION_10)
            {
                WriteV10(w);
            }
            else
            {
                WriteV8(w);
            }
        }

        private void ReadV8(BinaryReader r)
        {
            Link = new AiLink(r);
            // The single V8 cover word fills both cover fields, so a node read as V8 can later be
            // written as V10.
            LowCover = Cover = r.ReadUInt16();
            Plane = r.ReadUInt16();
            // Three bytes, low byte first, form a 24-bit value: bytes 01 02 03 give 0x030201,
            // which is 197121.
            PackedXZ = Convert.ToUInt32(r.ReadByte() + r.ReadByte() * 256 + r.ReadByte() * 256 * 256);
            PackedY = r.ReadUInt16();
        }

        private void WriteV8(BinaryWriter w)
        {
            Link.Write(w);
            w.Write(Cover);
            w.Write(Plane);
            // Each byte is taken modulo 256, so Convert.ToByte cannot overflow; only the low 24
            // bits of PackedXZ are written.
            byte b = Convert.ToByte(PackedXZ % 256);
            w.Write(b);
            b = Convert.ToByte((PackedXZ >> 8) % 256);
            w.Write(b);
            b = Convert.ToByte((PackedXZ >> 16) % 256);
            w.Write(b);
            w.Write(PackedY);
        }

        private void ReadV10(BinaryReader r)
        {
            Link = new AiLink(r);
            Cover = r.ReadUInt16();
            LowCover = r.ReadUInt16();
            Plane = r.ReadUInt16();
            PackedXZ = Convert.ToUInt32(r.ReadByte() + r.ReadByte() * 256 + r.ReadByte() * 256 * 256);
            PackedY = r.ReadUInt16();
        }

        private void WriteV10(BinaryWriter w)
        {
            Link.Write(w);
            w.Write(Cover);
            w.Write(LowCover);
            w.Write(Plane);
            byte b = Convert.ToByte(PackedXZ % 256);
            w.Write(b);
            b = Convert.ToByte((PackedXZ >> 8) % 256);
            w.Write(b);
            b = Convert.ToByte((PackedXZ >> 16) % 256);
            w.Write(b);
            w.Write(PackedY);
        }
    }
}
