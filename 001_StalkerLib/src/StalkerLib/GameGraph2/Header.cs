/*
 * Fixed header of the game-graph file: type byte, vertex count, edge and level-point totals, a
 * 16-byte graph GUID and the level count, written back in the same order. GameGraph2.Save
 * refreshes the two totals before writing.
 */
using System;
using System.IO;

namespace StalkerLib.GameGraph2
{
    public class Header
    {
        public byte Type;
        public UInt16 VertexCount;
        public uint EdgeCount;
        public uint LevelPointCount;
        public Guid GraphGuid;
        public byte LevelCount;

        public Header(BinaryReader r)
        {
            Type = r.ReadByte();
            VertexCount = r.ReadUInt16();
            EdgeCount = r.ReadUInt32();
            LevelPointCount = r.ReadUInt32();
            GraphGuid = new Guid(r.ReadBytes(0x10));
            LevelCount = r.ReadByte();
        }

        public void Save(BinaryWriter w)
        {
            w.Write(Type);
            w.Write(VertexCount);
            w.Write(EdgeCount);
            w.Write(LevelPointCount);
            w.Write(GraphGuid.ToByteArray());
            w.Write(LevelCount);
        }
    }
}
