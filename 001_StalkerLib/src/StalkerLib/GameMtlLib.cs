/*
 * Converts a game material library between its chunked binary form and a tree of ltx text files.
 * The file constructor walks the top-level chunks and fills the version, the two counters and the
 * material and pair lists. Export writes gamemtl.ltx plus one file per item under mtl and mtlpair,
 * Import reads that tree back, and Save writes the binary layout again. Binary to text to binary
 * is the round trip: Import expects the file Export wrote, with both subfolders beside it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Nini.Ini;

namespace StalkerLib
{
    public class GameMtlLib 
    {
        /// <summary>
        /// Top-level chunk ids; Save writes the same values as literals, so both must change
        /// together.
        /// </summary>
        private enum ChunkId
        {
            GAMEMTLS_CHUNK_VERSION = 0x1000,
            GAMEMTLS_CHUNK_AUTOINC = 0x1001,
            GAMEMTLS_CHUNK_MATERIALS = 0x1002,
            GAMEMTLS_CHUNK_MATERIAL_PAIRS = 0x1003,
        }

        private ushort Version;
        private uint MaterialIndex;
        private uint MaterialPairIndex;
        private List<GameMtl> Materials;
        private List<GameMtlPair> MaterialPairs;


        /// <summary>
        /// Leaves every field unset; Import must run before Save or Export, which iterate both
        /// lists.
        /// </summary>
        public GameMtlLib()
        {

        }

        public GameMtlLib(string filename)
        {
            using ChunkedFile io = new ChunkedFile(filename);
            while (true)
            {
                // A null chunk ends the loop. Ids outside ChunkId fall through the switch but are
                // still closed, so the reader moves past them.
                Chunk c = io.OpenChunk();
                if (c == null)
                    break;

                switch ((ChunkId)c.Index)
                {
                    case ChunkId.GAMEMTLS_CHUNK_VERSION: ReadVersion(c.Reader); break;
                    case ChunkId.GAMEMTLS_CHUNK_AUTOINC: ReadAutoInc(c.Reader); break;
                    case ChunkId.GAMEMTLS_CHUNK_MATERIALS: ReadMaterials(c.Reader); break;
                    case ChunkId.GAMEMTLS_CHUNK_MATERIAL_PAIRS: ReadMaterialPairs(c.Reader); break;
                }
                io.CloseChunk();
            }
        }

        public void Export(string outdir)
        {
            // Uses code page 1251 and a backslash separator; this file is closed before the item
            // folders are filled.
            using ( StreamWriter w = new StreamWriter( new FileStream(outdir + "\\gamemtl.ltx", FileMode.Create), Encoding.GetEncoding(1251) ) )
            {
                w.WriteLine("[general]");
                w.WriteLine("  Version = {0}", Version);
                w.WriteLine("  MaterialIndex = {0}", MaterialIndex);
                w.WriteLine("  MaterialPairIndex = {0}", MaterialPairIndex);
            }

            {
                string gtl_path = outdir + "\\mtl\\";
                Directory.CreateDirectory(gtl_path);
                foreach (GameMtl gtl in this.Materials)
                {
                    gtl.Export(gtl_path);
                }
            }

            {
                string gti_path = outdir + "\\mtlpair\\";
                Directory.CreateDirectory(gti_path);
                foreach (GameMtlPair gti in this.MaterialPairs)
                {
                    gti.Export(gti_path);
                }
            }
        }

        private void ReadVersion(Reader r)
        {
            Version = r.r_u16();
        }

        private void ReadAutoInc(Reader r)
        {
            this.MaterialIndex = r.r_u32();
            this.MaterialPairIndex = r.r_u32();
        }

        private void ReadMaterials(Reader r)
        {
            // The list exists only once this chunk has been read, and Export and Save expect it.
            Materials = new List<GameMtl>();

            // Each subchunk holds one material, added in stream order; the subchunk's own index is
            // not checked.
            while (true)
            {
                Chunk io = r.open_chunk();
                if (io == null)
                    break;

                GameMtl m = new GameMtl(io.Reader);
                Materials.Add(m);
                io.Close();
            }
        }

        private void ReadMaterialPairs(Reader r)
        {
            MaterialPairs = new List<GameMtlPair>();

            while (true)
            {
                Chunk io = r.open_chunk();
                if (io == null)
                    break;

                GameMtlPair m = new GameMtlPair(io.Reader);
                MaterialPairs.Add(m);
                io.Close();
            }

        }

        
        public void Import(string filename)
        {
            IniDocument doc = new IniDocument(filename);
            // Convert.ToUInt16 throws if the stored text is not a number or exceeds 65535.
            this.Version = Convert.ToUInt16( doc.Sections["general"].GetValue("Version") );
            this.MaterialIndex = Convert.ToUInt32( doc.Sections["general"].GetValue("MaterialIndex"));
            this.MaterialPairIndex = Convert.ToUInt32(doc.Sections["general"].GetValue("MaterialPairIndex"));

            // Materials come from every .ltx file under the mtl folder next to the given file,
            // subfolders included.
            DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(filename) + "/mtl");
            FileInfo[] f = info.GetFiles("*.ltx", System.IO.SearchOption.AllDirectories);
            string[] Filenames = new string[f.Length];
            for (int i = 0; i < f.Length; i++)
                Filenames[i] = f[i].FullName;

            // Sorting fixes the load order whatever order the file system lists entries in, and
            // that order becomes the subchunk numbering in Save.
            Array.Sort<string>(Filenames);

            this.Materials = new List<GameMtl>(Filenames.Length);
            foreach (string Filename in Filenames)
            {
                GameMtl gtl = new GameMtl();
                gtl.Import(Filename);
                this.Materials.Add(gtl);
            }
            
            #region read pair files
            info = new DirectoryInfo(System.IO.Path.GetDirectoryName(filename) + "/mtlpair");
            f = info.GetFiles("*.ltx", System.IO.SearchOption.AllDirectories);
            Filenames = new string[f.Length];
            for (int i = 0; i < f.Length; i++)
                Filenames[i] = f[i].FullName;

            // Pair files are named by Id padded to four digits, so 0002.ltx sorts before 0010.ltx
            // and pairs load in Id order.
            Array.Sort<string>(Filenames);

            this.MaterialPairs = new List<GameMtlPair>(Filenames.Length);
            foreach (string Filename in Filenames)
            {
                GameMtlPair gti = new GameMtlPair();
                gti.Import(Filename);
                this.MaterialPairs.Add(gti);
            }
	        #endregion read pair files
        }

        public void Save(string filename)
        {
            // The layout mirrors the reader: version, the auto-increment pair, then the two list
            // chunks, each holding one subchunk per item.
            using (BinaryWriter bwriter = new BinaryWriter( new FileStream(filename, FileMode.Create), Encoding.GetEncoding(1251) ))
            {
                Writer w = new Writer(bwriter);
                w.open_chunk(0x1000);
                w.w_u16(Version);
                w.close_chunk();

                w.open_chunk(0x1001);
                w.w_u32(this.MaterialIndex);
                w.w_u32(this.MaterialPairIndex);
                w.close_chunk();

                w.open_chunk(0x1002);
                uint cnt = 0;
                foreach(GameMtl m in this.Materials)
                {
                    // Subchunk ids are list positions 0, 1, 2 and so on, not the items' own ids.
                    w.open_chunk(cnt++);
                    m.Save(w);
                    w.close_chunk();
                }
                w.close_chunk();

                w.open_chunk(0x1003);
                cnt = 0;
                foreach (GameMtlPair p in this.MaterialPairs)
                {
                    w.open_chunk(cnt++);
                    p.Save(w);
                    w.close_chunk();
                }
                w.close_chunk();
            }
        }

    }
}
