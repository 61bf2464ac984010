/*
 * Parses a model file made of numbered chunks into public fields and recursively nested child
 * models. `Read(string)` wraps the file's stream in a `Reader` sized to the whole stream. The
 * other `Read` walks chunks until `open_chunk` returns null, decoding known chunk ids by switching
 * on `ChunkIdv4`. Each child chunk inside a children chunk is parsed as a complete `Ogfv4` by the
 * same method. Chunks with no case are kept as raw bytes, keyed by id.
 */
using StalkerLib;
using System.Collections.Generic;

namespace StalkerLib.Ogf
{
    //OGFv4
    public class Ogfv4
    {
        private enum ChunkId
        {
            OGF_HEADER = 0x0001
        }

        /// <summary>
        /// Read never switches on these ids; several numbers mean something else in `ChunkIdv4`,
        /// e.g. 0x0003 here is `OGF3_TEXTURE_L` but `OGF4_VERTICES` there.
        /// </summary>
        enum ChunkIdv3
        {
            OGF3_TEXTURE = 0x0002,
            OGF3_TEXTURE_L = 0x0003,
            OGF3_CHILD_REFS = 0x0005,
            OGF3_BBOX = 0x0006,
            OGF3_VERTICES = 0x0007,
            OGF3_INDICES = 0x0008,
            OGF3_LODDATA = 0x0009,
            OGF3_VCONTAINER = 0x000A,
            OGF3_BSPHERE = 0x000B,
            OGF3_CHILDREN_L = 0x000C,
            OGF3_S_BONE_NAMES = 0x000D,
            OGF3_S_MOTIONS = 0x000E,
            OGF3_DPATCH = 0x000F,
            OGF3_LODS = 0x0010,
            OGF3_CHILDREN = 0x0011,
            OGF3_S_SMPARAMS = 0x0012,
        }

        /// <summary>
        /// Filled from the header's second byte; the cast accepts any byte value, so unnamed
        /// numbers pass through unchanged.
        /// </summary>
        public enum ModelType
        {
            MT4_NORMAL = 0x0,
            MT4_HIERRARHY = 0x1,
            MT4_PROGRESSIVE = 0x2,
            MT4_SKELETON_ANIM = 0x3,
            MT4_SKELETON_GEOMDEF_PM = 0x4,
            MT4_SKELETON_GEOMDEF_ST = 0x5,
            MT4_LOD = 0x6,
            MT4_TREE_ST = 0x7,
            MT4_PARTICLE_EFFECT = 0x8,
            MT4_PARTICLE_GROUP = 0x9,
            MT4_SKELETON_RIGID = 0xA,
            MT4_TREE_PM = 0xB,

            MT4_OMF = 0x40
        }

        enum ChunkIdv4
        {
            OGF4_HEADER = 0x0001,
            OGF4_TEXTURE = 0x0002,
            OGF4_VERTICES = 0x0003,
            OGF4_INDICES = 0x0004,
            OGF4_P_MAP = 0x0005,
            OGF4_SWIDATA = 0x0006,
            OGF4_VCONTAINER = 0x0007,
            OGF4_ICONTAINER = 0x0008,
            OGF4_CHILDREN = 0x0009,
            OGF4_CHILDREN_L = 0x000A,
            OGF4_LODDEF2 = 0x000B,
            OGF4_TREEDEF2 = 0x000C,
            OGF4_S_BONE_NAMES = 0x000D,
            OGF4_S_MOTIONS = 0x000E,
            OGF4_S_SMPARAMS = 0x000F,
            OGF4_S_IKDATA = 0x0010,
            OGF4_S_USERDATA = 0x0011,
            OGF4_S_DESC = 0x0012,
            OGF4_S_MOTION_REFS_0 = 0x0013,
            OGF4_SWICONTAINER = 0x0014,
			OGF4_GCONTAINER = 0x0015,
			OGF4_FASTPATH = 0x0016,
			OGF4_S_LODS = 0x0017,
			OGF4_S_MOTION_REFS_1 = 0x0018
        }


        /// <summary>
        /// Filled from the header chunk: a byte, a byte, a ushort, then the box and sphere.
        /// </summary>
        public byte Version;
        public ModelType Type;
        public ushort ShaderId;
        public FBox BoundingBox;
        public FSphere BoundingSphere;


        public string Texture;
        public string Shader;

        /// <summary>
        /// Filled from the description chunk in this order: source, export tool and time, owner and
        /// creation time, modifier and modified time; each time is a raw uint32.
        /// </summary>
        public string Source;
        public string ExportTool;
        public uint ExportTime;
        public string OwnerName;
        public uint CreationTime;

        public string ModifName;
        public uint ModifiedTime;

        public string UserData;

        //OGF4_S_MOTION_REFSx
        public List<string> Motions1;
        /// <summary>
        /// Left null unless the matching motion-reference chunk is present; `Motions1` likewise.
        /// </summary>
        public string Motions0;


        //#OGF4_CHILDREN
        public List<Ogfv4> Childs;


        /// <summary>
        /// Holds raw payloads of chunks without a case; `Dictionary.Add` throws if the same id
        /// appears twice in one model.
        /// </summary>
        private Dictionary<ChunkIdv4, byte[]> _unhandledChunks;


        public void Read(string filename)
        {
            using var chunkedFile = new ChunkedFile(filename);
            // The size passed is the full stream length, so the top-level chunk loop can cover the
            // whole file.
            this.Read(new Reader(chunkedFile.Reader, (uint)chunkedFile.Reader.BaseStream.Length));
        }

        public void Read(Reader r)
        {
            // Reset on each call, so raw chunks from an earlier read are dropped, while typed
            // fields keep old values if the new data lacks their chunk.
            _unhandledChunks = new Dictionary<ChunkIdv4, byte[]>();
            while (true)
            {
                var chunk = r.open_chunk();
                // A null chunk is the loop's only exit.
                if (chunk == null)
                    return;

                // The cast does not validate; ids missing from the enum fall through to the
                // default case.
                ChunkIdv4 chunkId = (ChunkIdv4)chunk.Index;
                switch (chunkId)
                {
                    case ChunkIdv4.OGF4_HEADER:
                        Version = chunk.Reader.r_u8();
                        Type = (ModelType)chunk.Reader.r_u8();
                        ShaderId = chunk.Reader.r_u16();

                        BoundingBox = new FBox(chunk.Reader);
                        BoundingSphere = new FSphere(chunk.Reader);
                        break;

                    case ChunkIdv4.OGF4_TEXTURE:
                        Texture = chunk.Reader.r_sz();
                        Shader = chunk.Reader.r_sz();
                        break;

                    case ChunkIdv4.OGF4_S_DESC:
                        Source = chunk.Reader.r_sz();
                        ExportTool = chunk.Reader.r_sz();
                        ExportTime = chunk.Reader.r_u32();

                        OwnerName = chunk.Reader.r_sz();
                        CreationTime = chunk.Reader.r_u32();

                        ModifName = chunk.Reader.r_sz();
                        ModifiedTime = chunk.Reader.r_u32();
                        break;

                    case ChunkIdv4.OGF4_S_USERDATA:
                        UserData = chunk.Reader.r_sz();
                        break;

                    case ChunkIdv4.OGF4_S_MOTION_REFS_1:
                        Motions1 = new List<string>();
                        var numMotions = chunk.Reader.r_u32();
                        // The chunk is count-prefixed: a uint32 n, then n strings each read with
                        // `r_sz`.
                        for (var i = 0; i < numMotions; i++)
                        {
                            Motions1.Add(chunk.Reader.r_sz());
                        }
                        break;

                    case ChunkIdv4.OGF4_S_MOTION_REFS_0:
                        Motions0 = chunk.Reader.r_sz();
                        break;

                    case ChunkIdv4.OGF4_CHILDREN:
                        Childs = new List<Ogfv4>();

                        Chunk chunk2 = null;
                        // Sub-chunks are opened from the children chunk's own reader, and each is
                        // parsed recursively with its own raw-chunk dictionary and child list.
                        while ((chunk2 = chunk.Reader.open_chunk()) != null)
                        {
                            var child = new Ogfv4();
                            child.Read(chunk2.Reader);
                            Childs.Add(child);
                            // Each sub-chunk is closed before the next `open_chunk` call,
                            // following the same pattern as the outer loop.
                            chunk2.Close();
                        }
                        break;

                    default:
                        // Captures the whole payload at once, using the chunk's stated size.
                        _unhandledChunks.Add(chunkId, chunk.Reader.r_bytes((int)chunk.Size));
                        break;
                }

                chunk.Close();
            }
        }


    }
}
