/*
 * Defines the two record types used by `CrossTable`: a header and an edge. The header can be read
 * from and written to binary, and read from or exported as "key = value" text. In binary, two
 * GUIDs follow the three counts only when `Version` exceeds `AI_VERSION_3`. `Size` uses the same
 * check, so size prefixes and written bytes agree.
 */
using System;
using System.IO;

namespace StalkerLib
{
    public class Header
    {
        public uint Version;
        /// <summary>
        /// Sets how many edges follow the header in every format.
        /// </summary>
        public uint EdgeCount;
        public uint VertexCount;
        public Guid LevelGuid;
        public Guid GameGuid;

        public Header()
        {
        }
        public Header(BinaryReader r)
        {
            Version = r.ReadUInt32();
            EdgeCount = r.ReadUInt32();
            VertexCount = r.ReadUInt32();
            // The GUID block is present only for newer versions; `Size` and `Write` repeat this
            // exact check.
            if (Version > AiVersion.AI_VERSION_3)
            {
                LevelGuid = new Guid(r.ReadBytes(16));
                GameGuid = new Guid(r.ReadBytes(16));
            }
        }
        public Header(StreamReader r)
        {
            char[] delim = {'='};
            while (true)
            {
                String l = r.ReadLine();
                // Stops at end of file or at the blank line that `Export` writes after the header
                // block.
                if (l == null || l == "")
                    break;
                // A section line also ends the header, but that line is already consumed and the
                // caller never sees it.
                if (l[0] == '[')
                    return;
                string[] vals = l.Split(delim);
                // Unrecognised keys are skipped, and absent keys leave their field at its default
                // (zero or an empty Guid).
                switch (vals[0].Trim())
                {
                    case "version":
                        Version = Convert.ToUInt32(vals[1]);
                        break;
                    case "edge_count":
                        EdgeCount = Convert.ToUInt32(vals[1]);
                        break;
                    case "vertex_count":
                        VertexCount = Convert.ToUInt32(vals[1]);
                        break;
                    case "level_guid":
                        LevelGuid = new Guid(vals[1]);
                        break;
                    case "game_guid":
                        GameGuid = new Guid(vals[1]);
                        break;
                }
            }
        }
        public uint Size
        {
            // 12 bytes for three uint32 values, plus 32 for two 16-byte GUIDs, giving 44.
            get { return Version > AiVersion.AI_VERSION_3 ? 12u + 32 : 12; }
        }
        public void Write(BinaryWriter w)
        {
            w.Write(Version);
            w.Write(EdgeCount);
            w.Write(VertexCount);
            if (Version > AiVersion.AI_VERSION_3)
            {
                w.Write(LevelGuid.ToByteArray());
                w.Write(GameGuid.ToByteArray());
            }
        }
        public void Export(StreamWriter w)
        {
            w.WriteLine( "[header]" );
            w.WriteLine( "version = {0}",     Version );
            w.WriteLine( "edge_count = {0}",  EdgeCount );
            w.WriteLine( "vertex_count = {0}",VertexCount );
            // GUIDs are exported for every version, though `Write` emits them only above
            // `AI_VERSION_3`.
            w.WriteLine( "level_guid = {0}",  LevelGuid.ToString() );
            w.WriteLine( "game_guid = {0}",   GameGuid.ToString() );
            w.WriteLine();
        }
    }

    public class Edge
    {
        public ushort Unk1;
        public float Distance;

        /// <summary>
        /// Reads 6 bytes in the same order the writers emit them: ushort, then float.
        /// </summary>
        public Edge(BinaryReader r)
        {
            Unk1 = r.ReadUInt16();
            Distance = r.ReadSingle();
        }
        public Edge(ushort unk1, float distance)
        {
            Unk1 = unk1;
            Distance = distance;
        }
    }
}
