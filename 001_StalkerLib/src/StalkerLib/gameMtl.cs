/*
 * Holds one game material's properties and moves them between two forms. The binary chunked form
 * is read by the Reader constructor and written by Save; the text form is written by Export and
 * read back by Import. Reading dispatches each chunk ID to a small method that fills the matching
 * fields. Unrecognised IDs are skipped, and absent chunks leave their fields at defaults. Save
 * writes every chunk each time, so a material read without some chunk gains it with a zero or null
 * value.
 */
using System;
using System.Text;
using Nini.Ini;
using System.IO;

namespace StalkerLib
{
    public class GameMtl
    {
        uint Id;
        string Name;
        string Desc;
        FlagDesc Flags;
        float Friction;
        float Damping;
        float Spring;
        float BouncingStartVelocity;
        float Bounce;
        float InjuriousSpeed;
        float FlotationFactor;
        float ShootFactor;
        float BounceDamageFactor;
        float VisTransparencyFactor;
        float SndOcclusionFactor;
        float Unknown1;
        float Unknown2;

        /// <summary>
        /// Flags combine by bitwise OR. [Flags] makes ToString list the set names, e.g. 0x5 becomes
        /// "MF_BREAKABLE, MF_BOUNCEABLE", which Enum.Parse in Import turns back into 0x5.
        /// </summary>
        [Flags]
        enum FlagDesc : uint
        {
            MF_BREAKABLE = 0x1,
            MF_UNKNOWN_1 = 0x2,
            MF_BOUNCEABLE = 0x4,
            MF_SKIDMARK = 0x8,
            MF_BLOODMARK = 0x10,
            MF_CLIMABLE = 0x20,
            MF_UNKNOWN_3 = 0x40,
            MF_PASSABLE = 0x80,
            MF_DYNAMIC = 0x100,
            MF_LIQUID = 0x200,
            MF_SUPPRESS_SHADOWS = 0x400,
            MF_SUPPRESS_WALLMARKS = 0x800,
            MF_ACTOR_OBSTACLE = 0x1000,
            MF_UNKNOWN_2 = 0x2000,
            MF_INJURIOUS = 0x10000000,
            MF_SHOOTABLE = 0x20000000,
            MF_TRANSPARENT = 0x40000000,
            MF_SLOW_DOWN = 0x80000000,
        };

        /// <summary>
        /// These are the chunk IDs of the binary form. Save writes the same values, most of them as
        /// literals.
        /// </summary>
        enum ChunkId
        {
	        GAMEMTL_CHUNK_MAIN		= 0x1000,
	        GAMEMTL_CHUNK_FLAGS		= 0x1001,
	        GAMEMTL_CHUNK_PHYSICS	= 0x1002,
	        GAMEMTL_CHUNK_FACTORS	= 0x1003,
	        GAMEMTL_CHUNK_FLOTATION = 0x1004,
	        GAMEMTL_CHUNK_DESC		= 0x1005,
	        GAMEMTL_CHUNK_INJURY	= 0x1006,
            Unknown1                = 0x1007,
            Unknown2                = 0x1008
        };

        /// <summary>
        /// A parameterless constructor for a material whose fields are then filled by Import.
        /// </summary>
        public GameMtl()
        {
        }

        /// <summary>
        /// Reads sibling chunks from r until open_chunk returns null, passing each chunk's own
        /// Reader to its handler. c.Close runs for every chunk, including those the switch skips.
        /// </summary>
        public GameMtl(Reader r)
        {
            while (true)
            {
                Chunk c = r.open_chunk();
                if (c == null)
                    return;
                switch ((ChunkId)c.Index)
                {
                    case ChunkId.GAMEMTL_CHUNK_MAIN:
                        ReadMain(c.Reader);
                        break;
                    case ChunkId.GAMEMTL_CHUNK_DESC:
                        ReadDesc(c.Reader);
                        break;
                    case ChunkId.GAMEMTL_CHUNK_FLAGS:
                        ReadFlags(c.Reader);
                        break;
                    case ChunkId.GAMEMTL_CHUNK_PHYSICS:
                        ReadPhysics(c.Reader);
                        break;
                    case ChunkId.GAMEMTL_CHUNK_FACTORS:
                        ReadFactors(c.Reader);
                        break;
                    case ChunkId.GAMEMTL_CHUNK_FLOTATION:
                        ReadFlotation(c.Reader);
                        break;
                    case ChunkId.GAMEMTL_CHUNK_INJURY:
                        ReadInjury(c.Reader);
                        break;
                    case ChunkId.Unknown1:
                        ReadUnknown1(c.Reader);
                        break;
                    case ChunkId.Unknown2:
                        ReadUnknown2(c.Reader);
                        break;
                    default:
                        break;
                }
                c.Close();
            }
        }

        public void Export(string dir)
        {
            // dir is prefixed directly, so it needs a trailing separator. The ID is zero-padded to
            // four digits: Id 7 gives 0007.ltx and Id 12345 gives 12345.ltx.
            string path = string.Format(dir + "{0:0000}.ltx", Id);
            // FileMode.Create overwrites an existing file. Code page 1251 is the same encoding
            // Import reads with.
            using (StreamWriter f = new StreamWriter(new FileStream(path, FileMode.Create), Encoding.GetEncoding(1251)))
            {
                f.WriteLine("[general]");
                f.WriteLine("  Id = {0}", Id);
                f.WriteLine("  Name = {0}", Name);
                f.WriteLine("  Desc = \"{0}\"", Desc);
                // Flags is written as enum text. If any set bit has no name, ToString gives the
                // whole value as a number, which Enum.Parse also accepts.
                f.WriteLine("  Flags = {0}", Flags);
                // Floats are formatted with the current culture, and Convert.ToSingle in Import
                // parses with it too. The round trip therefore holds when both run under the same
                // culture.
                f.WriteLine("  Friction = {0}", Friction);
                f.WriteLine("  Damping = {0}", Damping);
                f.WriteLine("  Spring = {0}", Spring);
                f.WriteLine("  BouncingStartVelocity = {0}", BouncingStartVelocity);
                f.WriteLine("  Bounce = {0}", Bounce);
                f.WriteLine("  InjuriousSpeed = {0}", InjuriousSpeed);
                f.WriteLine("  FlotationFactor = {0}", FlotationFactor);
                f.WriteLine("  ShootFactor = {0}", ShootFactor);
                f.WriteLine("  BounceDamageFactor = {0}", BounceDamageFactor);
                f.WriteLine("  VisTransparencyFactor = {0}", VisTransparencyFactor);
                f.WriteLine("  SndOcclusionFactor = {0}", SndOcclusionFactor);
                f.WriteLine("  Unknown1 = {0}", Unknown1);
                f.WriteLine("  Unknown2 = {0}", Unknown2);
            }
        }

        private void ReadMain(Reader r)
        {
            Id = r.r_u32();
            // The name string follows the 32-bit ID inside the main chunk.
            Name = r.r_sz();
        }

        private void ReadDesc(Reader r)
        {
            Desc = r.r_sz();
        }

        private void ReadFlags(Reader r)
        {
            Flags = (FlagDesc)r.r_u32();
        }

        private void ReadPhysics(Reader r)
        {
            Friction = r.r_float();
            Damping = r.r_float();
            Spring = r.r_float();
            BouncingStartVelocity = r.r_float();
            Bounce = r.r_float();
        }

        private void ReadInjury(Reader r)
        {
            InjuriousSpeed = r.r_float();
        }

        private void ReadFlotation(Reader r)
        {
            FlotationFactor = r.r_float();
        }

        private void ReadFactors(Reader r)
        {
            ShootFactor = r.r_float();
            BounceDamageFactor = r.r_float();
            VisTransparencyFactor = r.r_float();
            SndOcclusionFactor = r.r_float();
        }

        private void ReadUnknown1(Reader reader)
        {
            Unknown1 = reader.r_float();
        }

        private void ReadUnknown2(Reader reader)
        {
            Unknown2 = reader.r_float();
        }

        /// <summary>
        /// Chunks are written in a fixed order that differs from ID order: main, desc, flags,
        /// physics, factors, Unknown2, flotation, injury, Unknown1. The reader dispatches on each
        /// chunk's ID, so this order does not affect reading back.
        /// </summary>
        internal void Save(Writer w)
        {
            w.open_chunk(0x1000);
            w.w_u32(Id);
            w.w_sz(Name);
            w.close_chunk();
            w.open_chunk(0x1005);
            w.w_sz(Desc);
            w.close_chunk();
            w.open_chunk(0x1001);
            w.w_u32((uint)Flags);
            w.close_chunk();
            w.open_chunk(0x1002);
            w.w_float(Friction);
            w.w_float(Damping);
            w.w_float(Spring);
            w.w_float(BouncingStartVelocity);
            w.w_float(Bounce);
            w.close_chunk();
            w.open_chunk(0x1003);
            w.w_float(ShootFactor);
            w.w_float(BounceDamageFactor);
            w.w_float(VisTransparencyFactor);
            w.w_float(SndOcclusionFactor);
            w.close_chunk();
            w.open_chunk((int)ChunkId.Unknown2);
            w.w_float(Unknown2);
            w.close_chunk();
            w.open_chunk(0x1004);
            w.w_float(FlotationFactor);
            w.close_chunk();
            w.open_chunk(0x1006);
            w.w_float(InjuriousSpeed);
            w.close_chunk();
            w.open_chunk((int)ChunkId.Unknown1);
            w.w_float(Unknown1);
            w.close_chunk();
        }

        public void Import(string filename)
        {
            // Only the [general] section is read. The stream is opened read-only with code page
            // 1251, the encoding Export writes.
            IniDocument doc = new IniDocument(new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read), Encoding.GetEncoding(1251)));
            IniSection sect = doc.Sections["general"];
            this.Id = Convert.ToUInt32(sect.GetValue("Id"));
            this.Name = sect.GetValue("Name");
            this.Desc = sect.GetValue("Desc");
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name not in
            // FlagDesc.
            this.Flags = (FlagDesc)Enum.Parse(typeof(FlagDesc), sect.GetValue("Flags"));
            this.Friction = Convert.ToSingle(sect.GetValue("Friction"));
            this.Damping = Convert.ToSingle(sect.GetValue("Damping"));
            this.Spring = Convert.ToSingle(sect.GetValue("Spring"));
            this.BouncingStartVelocity = Convert.ToSingle(sect.GetValue("BouncingStartVelocity"));
            this.Bounce = Convert.ToSingle(sect.GetValue("Bounce"));
            this.InjuriousSpeed = Convert.ToSingle(sect.GetValue("InjuriousSpeed"));
            this.FlotationFactor = Convert.ToSingle(sect.GetValue("FlotationFactor"));
            this.ShootFactor = Convert.ToSingle(sect.GetValue("ShootFactor"));
            this.BounceDamageFactor = Convert.ToSingle(sect.GetValue("BounceDamageFactor"));
            this.VisTransparencyFactor = Convert.ToSingle(sect.GetValue("VisTransparencyFactor"));
            this.SndOcclusionFactor = Convert.ToSingle(sect.GetValue("SndOcclusionFactor"));
            this.Unknown1 = Convert.ToSingle(sect.GetValue("Unknown1"));
            this.Unknown2 = Convert.ToSingle(sect.GetValue("Unknown2"));
        }
    }
}
