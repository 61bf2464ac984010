/*
 * Reads the graph header for versions 3 and 8 to 10 and writes it back in the layout of versions 8
 * to 10, which GameGraph3.Save uses for the whole file.
 */
using System;
using System.IO;

namespace StalkerLib.GameGraph3
{
    public class Header
    {
        public byte Version;
        public UInt16 VertexCount;
        public uint EdgeCount;
        public uint LevelPointCount;
        public Guid GraphGuid;
        public byte LevelCount;

        public Header(BinaryReader r)
        {
            Version = r.ReadByte();

            switch (Version)
            {
                case AiVersion.AI_VERSION_8:
                case AiVersion.AI_VERSION_9:
                case AiVersion.AI_VERSION_10:
                    VertexCount = r.ReadUInt16();
                    // A zero vertex count is rejected.
                    if (VertexCount == 0)
                        throw new Exception("2215 not supported yet");
                    EdgeCount = r.ReadUInt32();
                    LevelPointCount = r.ReadUInt32();
                    GraphGuid = new Guid(r.ReadBytes(0x10));
                    LevelCount = r.ReadByte();
                    break;

                case AiVersion.AI_VERSION_3:
                    // Version 3 has no graph GUID, and its fields sit between skipped bytes:
                    // version, 3 skipped, level count, 3 skipped, vertex count, 2 skipped, then
                    // the edge and point totals, 20 bytes in all.
                    r.ReadBytes(3);
                    LevelCount = r.ReadByte();
                    r.ReadBytes(3);
                    VertexCount = r.ReadUInt16();
                    r.ReadBytes(2);
                    EdgeCount = r.ReadUInt32();
                    LevelPointCount = r.ReadUInt32();
                    break;

                default:
                    throw new Exception($"unknown version ai={Version}");
            }
        }

        public void Save(BinaryWriter w)
        {
            // A version 3 header is saved as version 8, so the written file is read back through
            // the version 8 path.
            w.Write(Version == AiVersion.AI_VERSION_3 ? (byte)AiVersion.AI_VERSION_8 : Version);
            w.Write(VertexCount);
            w.Write(EdgeCount);
            w.Write(LevelPointCount);
            w.Write(GraphGuid.ToByteArray());
            w.Write(LevelCount);
        }

        /// <summary>
        /// Writes key = value lines for the [header] section of gg_all.ltx, followed by a blank
        /// line.
        /// </summary>
        internal void Export(StreamWriter w)
        {
            w.WriteLine("version = {0}", Version);
            w.WriteLine("level_count = {0}", LevelCount);
            w.WriteLine("vertex_count = {0}", VertexCount);
            w.WriteLine("edge_count = {0}", EdgeCount);
            w.WriteLine("level_point_count = {0}", LevelPointCount);
            w.WriteLine("guid = {0}", GraphGuid);
            w.WriteLine();
        }
    }
}
