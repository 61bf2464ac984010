/*
 * Reads only the 28-byte start of a level graph file into private fields: a version byte, the
 * vertex, edge and death-point counts, a GUID and a level count.
 */
using System;
using System.IO;

namespace StalkerLib.LevelGraph
{
    public class LevelGraph
    {
        byte Version;
        ushort VertexCount;
        UInt32 EdgeCount;
        UInt32 DeathPointCount;
        Guid Id;
        byte LevelCount;

        public void Read(string file)
        {
            using BinaryReader r = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read));

            Version = r.ReadByte();
            VertexCount = r.ReadUInt16();
            EdgeCount = r.ReadUInt32();
            DeathPointCount = r.ReadUInt32();
            Id = new Guid(r.ReadBytes(16));
            LevelCount = r.ReadByte();
            r.Close();
        }
    }
}
