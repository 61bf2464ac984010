/*
 * Reads and writes the fixed header of an AI level file: version, node count, cell sizes, bounding
 * box and, for versions after AI_VERSION_3, a GUID.
 */
using System;
using System.IO;

namespace StalkerLib.LevelAi
{
    public class Header
    {
        public UInt32 Version;
        public UInt32 NodeCount;
        public float Size;
        public float SizeY;
        public FBox Box;
        public Guid Id;

        public Header(BinaryReader r)
        {
            Version = r.ReadUInt32();
            NodeCount = r.ReadUInt32();
            Size = r.ReadSingle();
            SizeY = r.ReadSingle();
            Box = new FBox(r);
            if (Version > AiVersion.AI_VERSION_3)
            {
                Id = new Guid(r.ReadBytes(0x10));
            }
        }

        public void Write(BinaryWriter w)
        {
            w.Write(Version);
            w.Write(NodeCount);
            w.Write(Size);
            w.Write(SizeY);
            Box.Write(w);
            // The 16 GUID bytes are written for every version, so a header read without an Id
            // gains one holding Id's default value.
            w.Write(Id.ToByteArray());
        }
    }
}
