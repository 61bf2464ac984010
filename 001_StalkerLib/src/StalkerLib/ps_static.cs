/*
 * Converts a level's static particle placements between a chunked binary file and an INI-style
 * text file. Loading reads a version from chunk 0 when that chunk is exactly 4 bytes, then parses
 * every other chunk as one ParticleData using that version. Export writes a [general] section with
 * the version plus one numbered section per particle, and Import reads them back. Save rebuilds
 * the binary form, writing the version chunk only when the version is nonzero. ParticleData holds
 * a 16-bit extra value, a reference string and a transform matrix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Nini.Ini;
using System.IO;

namespace StalkerLib
{
    public class LevelPsStatic
    {
        uint Version;
        List<ParticleData> _particles;

        public LevelPsStatic()
        {
        }

        public LevelPsStatic(string filename)
        {
            _particles = new List<ParticleData>();
            using (ChunkedFile f = new ChunkedFile(filename))
            {
                for (; ; )
                {
                    Chunk c = f.OpenChunk();
                    if (c == null)
                        break;
                    // The size check tells the version chunk apart from a particle record that
                    // also has index 0, as in files Save writes with version 0. The version chunk
                    // must come first: any particle read before it is parsed as version 0.
                    if (c.Index == 0 && c.Size == 4)
                        Version = c.Reader.r_u32();
                    else
                    {
                        ParticleData d = new ParticleData(Version, c.Reader);
                        _particles.Add(d);
                    }
                    c.Close();
                }
            }
        }

        public void Export(string filename)
        {
            using (StreamWriter f = new StreamWriter(new FileStream(filename, FileMode.Create), Encoding.GetEncoding(1251)))
            {
                f.WriteLine("[general]");
                f.WriteLine("  version={0}", Version);
                f.WriteLine();
                // Sections are numbered from 1 after [general], e.g. [1], [2].
                int i = 1;
                foreach (var p in _particles)
                {
                    f.WriteLine("[{0}]", i++);
                    p.Export(f);
                    f.WriteLine();
                }
            }
        }
        
        public void Import(string filename)
        {
            _particles = new List<ParticleData>();
            IniDocument f = new IniDocument(filename);
            this.Version = Convert.ToUInt32(f.Sections["general"].GetValue("version"));
            foreach (DictionaryEntry i in f.Sections)
            {
                // Every section except [general] becomes a particle, in the order f.Sections
                // enumerates them.
                if ((i.Value as IniSection).Name == "general")
                    continue;
                ParticleData d = new ParticleData(i.Value as IniSection);
                _particles.Add(d);
            }
        }

        public void Save(string filename)
        {
            using (BinaryWriter f = new BinaryWriter(new FileStream(filename, FileMode.Create), Encoding.GetEncoding(1251)))
            {
                Writer w = new Writer(f);
                uint i = 0;
                // Version 1 with three particles gives chunks 0 (the version), 1, 2 and 3. Version
                // 0 gives particle chunks 0, 1 and 2 with no version chunk, which the constructor
                // reads back the same way.
                if (this.Version != 0)
                {
                    w.open_chunk(0);
                    w.w_u32(Version);
                    w.close_chunk();
                    i++;
                }

                foreach (var d in _particles)
                {
                    w.open_chunk(i++);
                    d.Save(Version, w);
                    w.close_chunk();
                }
            }
        }

        private class ParticleData
        {
            ushort Extra;
            string Reference;
            FMatrix xForm;

            public ParticleData(uint version, Reader r)
            {
                switch (version)
                {
                    case 0:
                        // Version 0 records have no extra field, so Extra is filled with 0xFFFF.
                        // Any version other than 0 or 1 throws.
                        Extra = 0xFFFF;
                        break;
                    case 1:
                        Extra = r.r_u16();
                        break;
                    default:
                        throw new Exception("Unknown format");
                }
                Reference = r.r_sz();
                xForm = r.r_matrix();
            }

            public ParticleData(IniSection sect)
            {
                Extra = Convert.ToUInt16(sect.GetValue("extra"));
                Reference = sect.GetValue("reference");
                xForm = new FMatrix(sect.GetValue("xform"));
            }

            internal void Export(StreamWriter w)
            {
                w.WriteLine("  extra={0}", Extra);
                w.WriteLine("  reference={0}", Reference);
                w.WriteLine("  xform={0}", xForm.ToString());
            }

            internal void Save(uint version, Writer w)
            {
                switch (version)
                {
                    case 1:
                        w.w_u16(Extra);
                        // Version 1 writes Extra and then falls through to the fields shared with
                        // version 0.
                        goto case 0;
                    case 0:
                        w.w_sz(Reference);
                        w.w_matrix(xForm);
                        break;
                    default:
                        throw new Exception("Unknown format");
                }
            }
        }
    }
}
