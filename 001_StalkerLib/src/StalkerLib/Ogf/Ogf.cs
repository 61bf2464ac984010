/*
 * Loads an OGF model file by walking its top-level chunks. It keeps the header bytes, the texture
 * and shader names, the source description fields and the user data. Every chunk id is interpreted
 * with the version 4 numbering regardless of the header's version byte. Each chunk's id name is
 * printed to the console as it is visited. Child model chunks are walked through but nothing from
 * them is kept.
 */
using System;

namespace StalkerLib.Ogf
{
    public class Ogf
    {
        /// <summary>
        /// The header id is shared, and both versioned enums below start numbering at 2.
        /// </summary>
        private enum ChunkId
        {
            OGF_HEADER = 1
        }

        private enum ChunkIdv3
        {
            OGF3_TEXTURE = 2,
            OGF3_TEXTURE_L = 3,
            OGF3_CHILD_REFS = 5,
            OGF3_BBOX = 6,
            OGF3_VERTICES = 7,
            OGF3_INDICES = 8,
            OGF3_LODDATA = 9,
            OGF3_VCONTAINER = 10,
            OGF3_BSPHERE = 11,
            OGF3_CHILDREN_L = 12,
            OGF3_S_BONE_NAMES = 13,
            OGF3_S_MOTIONS = 14,
            OGF3_DPATCH = 15,
            OGF3_LODS = 16,
            OGF3_CHILDREN = 17,
            OGF3_S_SMPARAMS = 18
        }

        private enum ChunkIdv4
        {
            OGF4_TEXTURE = 2,
            OGF4_VERTICES = 3,
            OGF4_INDICES = 4,
            OGF4_P_MAP = 5,
            OGF4_SWIDATA = 6,
            OGF4_VCONTAINER = 7,
            OGF4_ICONTAINER = 8,
            OGF4_CHILDREN = 9,
            OGF4_CHILDREN_L = 10,
            OGF4_LODDEF2 = 11,
            OGF4_TREEDEF2 = 12,
            OGF4_S_BONE_NAMES = 13,
            OGF4_S_MOTIONS = 14,
            OGF4_S_SMPARAMS = 15,
            OGF4_S_IKDATA = 16,
            OGF4_S_USERDATA = 17,
            OGF4_S_DESC = 18,
            OGF4_S_MOTION_REFS_0 = 19,
            OGF4_SWICONTAINER = 20,
            OGF4_GCONTAINER = 21,
            OGF4_FASTPATH = 22,
            OGF4_S_LODS = 23,
            OGF4_S_MOTION_REFS_1 = 24
        }

        /// <summary>
        /// Version and Type are the first two bytes of the header chunk.
        /// </summary>
        public byte Version;
        public byte Type;
        public string Texture, Shader;
        public string Source, ExportTool;
        public uint ExportTime;
        public string OwnerName;
        public uint CreationTime;
        public string ModifName;
        public uint ModifiedTime;
        public string UserData;

        public void Read(string filename)
        {
            using ChunkedFile fcf = new ChunkedFile(filename);

            // The loop ends when OpenChunk returns null. Each opened chunk is closed at the bottom
            // so that the next pass starts at the following chunk.
            while (true)
            {
                Chunk chunk = fcf.OpenChunk();
                if (chunk == null) break;

                if (chunk.Index == (uint)ChunkId.OGF_HEADER)
                {
                    Version = chunk.Reader.r_u8();
                    Type = chunk.Reader.r_u8();
                }

                // The cast accepts any index. The header id 1 and any id without a member fall
                // through the switch, and ToString then prints the bare number, so the header
                // chunk is logged as "1".
                ChunkIdv4 chunkIdv4 = (ChunkIdv4)chunk.Index;

                switch (chunkIdv4)
                {
                    case ChunkIdv4.OGF4_TEXTURE:
                        Texture = chunk.Reader.r_sz();
                        Shader = chunk.Reader.r_sz();
                        break;
                    case ChunkIdv4.OGF4_CHILDREN:
                        ReadChild(chunk); // Child models
                        break;
                    // The fields are read one after another, so this order must match the chunk's
                    // layout: source, tool, export time, owner, creation time, modifier and
                    // modified time.
                    case ChunkIdv4.OGF4_S_DESC: // Source ogf-file info
						Source = chunk.Reader.r_sz();
						ExportTool = chunk.Reader.r_sz();
						ExportTime = chunk.Reader.r_u32();
						OwnerName = chunk.Reader.r_sz();
						CreationTime = chunk.Reader.r_u32();
						ModifName = chunk.Reader.r_sz();
						ModifiedTime = chunk.Reader.r_u32();
                        break;
                    case ChunkIdv4.OGF4_S_USERDATA:
                        UserData = chunk.Reader.r_sz(); // custom data
                        break;
                }

                Console.WriteLine(chunkIdv4.ToString());
                fcf.CloseChunk();
            }
        }

        /// <summary>
        /// Walks two levels of nesting: each child chunk inside the children chunk, then each
        /// sub-chunk inside that child. Every chunk is closed so the reader moves past it, and each
        /// loop stops when open_chunk returns null.
        /// </summary>
        void ReadChild(Chunk chunk)
        {
            Chunk child = chunk.Reader.open_chunk();

            while (child != null)
            {
                Chunk subChunk = child.Reader.open_chunk();

                while (subChunk != null)
				{
					// Skip any unsupported data
					subChunk.Close();

					subChunk = child.Reader.open_chunk();
                }

                child.Close();
                child = chunk.Reader.open_chunk();
            }
        }
    }
}
