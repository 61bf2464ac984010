/*
 * Holds one material pair record and moves it between a nested binary chunk and a single ltx file.
 * The reader constructor dispatches each subchunk by id to a small parser. Export writes all
 * fields under [general], Import reads the same keys back, and Save rebuilds the four subchunks.
 * Ids and field order are shared between the parsers and Save, so a change to one must be made in
 * the other.
 */
using System;
using System.Text;
using Nini.Ini;
using System.IO;

namespace StalkerLib
{
    public class GameMtlPair
    {
        /// <summary>
        /// Save writes these ids as literals in this order: pair, breaking, step, collide.
        /// </summary>
        private enum ChunkId
        {
            GAMEMTLPAIR_CHUNK_PAIR = 0x1000,
            GAMEMTLPAIR_CHUNK_BREAKING = 0x1002,
            GAMEMTLPAIR_CHUNK_STEP = 0x1003,
            GAMEMTLPAIR_CHUNK_COLLIDE = 0x1005,
        };

        private string StepSounds;
        private uint Mtl0;
        private uint Mtl1;
        /// <summary>
        /// Id sets the exported file name and so the order in which GameMtlLib loads pairs.
        /// </summary>
        private uint Id;
        private uint ParentId;
        private uint OwnProps;
        private string CollideSounds;
        private string CollideParticles;
        private string CollideMarks;
        private string BreakingSounds;

        public GameMtlPair()
        {
        }

        public GameMtlPair(Reader r)
        {
            // Subchunks may come in any order; unknown ids are skipped, and fields whose chunk is
            // absent keep their defaults.
            while (true)
            {
                Chunk o = r.open_chunk();
                if (o == null)
                    break;

                switch ((ChunkId)o.Index)
                {
                    case ChunkId.GAMEMTLPAIR_CHUNK_BREAKING: ReadBreaking(o.Reader); break;
                    case ChunkId.GAMEMTLPAIR_CHUNK_COLLIDE: ReadCollide(o.Reader); break;
                    case ChunkId.GAMEMTLPAIR_CHUNK_PAIR: ReadPair(o.Reader); break;
                    case ChunkId.GAMEMTLPAIR_CHUNK_STEP: ReadStep(o.Reader); break;
                }
                o.Close();
            }
        }

        public void Export(string dir)
        {
            // The file is named from Id with four-digit padding; for example, Id 7 gives 0007.ltx.
            // dir must already end in a separator, as the path GameMtlLib passes does.
            string filename = string.Format(dir + "{0:0000}.ltx", this.Id);
            using (StreamWriter w = new StreamWriter(new FileStream(filename, FileMode.Create), Encoding.GetEncoding(1251)))
            {
                w.WriteLine("[general]");
                w.WriteLine("  StepSounds = {0}", this.StepSounds);
                w.WriteLine("  Mtl0 = {0}", this.Mtl0);
                w.WriteLine("  Mtl1 = {0}", this.Mtl1);
                w.WriteLine("  Id = {0}", this.Id);
                w.WriteLine("  ParentId = {0}", this.ParentId);
                w.WriteLine("  OwnProps = {0}", this.OwnProps);
                w.WriteLine("  CollideSounds = {0}", this.CollideSounds);
                w.WriteLine("  CollideParticles = {0}", this.CollideParticles);
                w.WriteLine("  CollideMarks = {0}", this.CollideMarks);
                w.WriteLine("  BreakingSounds = {0}", this.BreakingSounds);
            }
        }

        private void ReadStep(Reader r)
        {
            StepSounds = r.r_sz();
        }

        /// <summary>
        /// Five u32 values in this order, the same order Save writes them.
        /// </summary>
        private void ReadPair(Reader r)
        {
            Mtl0 = r.r_u32();
            Mtl1 = r.r_u32();
            Id = r.r_u32();
            ParentId = r.r_u32();
            OwnProps = r.r_u32();
        }

        private void ReadCollide(Reader r)
        {
            CollideSounds = r.r_sz();
            CollideParticles = r.r_sz();
            CollideMarks = r.r_sz();
        }

        private void ReadBreaking(Reader r)
        {
            BreakingSounds = r.r_sz();
        }

        /// <summary>
        /// Every chunk is written even if it was missing on input, so a saved pair always has all
        /// four.
        /// </summary>
        public void Save(Writer w)
        {
            w.open_chunk(0x1000);
            w.w_u32(Mtl0);
            w.w_u32(Mtl1);
            w.w_u32(Id);
            w.w_u32(ParentId);
            w.w_u32(OwnProps);
            w.close_chunk();

            w.open_chunk(0x1002);
            w.w_sz(BreakingSounds);
            w.close_chunk();

            w.open_chunk(0x1003);
            w.w_sz(StepSounds);
            w.close_chunk();

            w.open_chunk(0x1005);
            w.w_sz(CollideSounds);
            w.w_sz(CollideParticles);
            w.w_sz(CollideMarks);
            w.close_chunk();
        }

        internal void Import(string filename)
        {
            // Reads with code page 1251 to match Export; only the general section is consulted.
            IniDocument doc = new IniDocument(new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read), Encoding.GetEncoding(1251)));
            IniSection s = doc.Sections["general"];
            this.StepSounds     = s.GetValue("StepSounds");
            // Convert.ToUInt32 throws on text that is not an unsigned 32-bit number.
            this.Mtl0           = Convert.ToUInt32( s.GetValue("Mtl0") );
            this.Mtl1           = Convert.ToUInt32( s.GetValue("Mtl1") );
            this.Id             = Convert.ToUInt32( s.GetValue("Id") );
            this.ParentId       = Convert.ToUInt32( s.GetValue("ParentId") );
            this.OwnProps       = Convert.ToUInt32( s.GetValue("OwnProps") );
            this.CollideSounds  = s.GetValue("CollideSounds");
            this.CollideParticles = s.GetValue("CollideParticles");
            this.CollideMarks   = s.GetValue("CollideMarks");
            this.BreakingSounds = s.GetValue("BreakingSounds");
        }
    }
}
