/*
 * Converts between a binary particle library and a folder of per-particle files, chosen by the
 * first command-line argument. Export loads the library through DummyParticleLib, writes a
 * version-only .ltx beside it and saves each particle body under its own name. Import rereads
 * every matching file beside a given .ltx and writes a new library built from size-prefixed
 * chunks. The two directions share only the type codes: 1 maps to .pe and 3 to .pg.
 */
using System;
using System.IO;
using System.Collections.Generic;
using StalkerLib;
namespace ParticleExtractor
{
    class Program
    {
        private delegate void FileHandler(FileInfo fi);

        /// <summary>
        /// Needs a flag and a path. With fewer than two arguments, or a flag other than -d or -c,
        /// the program exits without output.
        /// </summary>
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                return;
            }

            if(args[0] == "-d")
            {
                Export(Path.GetFullPath(args[1]));
                return;
            }

            if(args[0] == "-c")
            {
                Import(Path.GetFullPath(args[1]));
                return;
            }
        }

        /// <summary>
        /// Uses only the directory and base name of the .ltx path, not its contents. The written
        /// version is always 1.
        /// </summary>
        private static void Import(string ltx)
        {
            DummyParticleLib lib = new DummyParticleLib();
            lib.Version = 1;
            lib.Objects = new List<DummyParticle>();
            string dir = Path.GetDirectoryName(ltx);
            DirectoryInfo dirInfo = new DirectoryInfo(dir);
            FileInfo[] files = dirInfo.GetFiles("*.p*", SearchOption.AllDirectories);
            string[] names = new string[files.Length];
            for(int i = 0; i < files.Length; i++)
            {
                names[i] = files[i].FullName;
            }

            // Sorting by full path fixes the order of particles, and so their indices, no matter
            // how the file system lists them.
            Array.Sort(names);

            foreach(string name in names)
            {
                using (BinaryReader br = new BinaryReader(new FileStream(name, FileMode.Open, FileAccess.Read)))
                {
                    lib.Objects.Add(new DummyParticle(new Reader(br, (uint)br.BaseStream.Length)));
                }
            }

            string outName = Path.ChangeExtension(ltx, ".xr.new");
            using (BinaryWriter bw = new BinaryWriter(new FileStream(outName, FileMode.Create)))
            {
                // Writes a header of int values 1 and 2, then the version.
                bw.Write(1);
                bw.Write(2);
                bw.Write(lib.Version);

                bw.Write(3);
                // Remembers where the chunk size goes so a zero can be written now and replaced
                // once the chunk length is known.
                long pos = bw.BaseStream.Position;
                bw.Write(0);

                int counter = 0;

                // Only type-1 particles go in chunk 3. Each entry is an index counted from zero,
                // the body length and the body.
                foreach(DummyParticle p in lib.Objects)
                {
                    if (p.Type == 1)
                    {
                        bw.Write(counter);
                        bw.Write(p.Body.Length);
                        bw.Write(p.Body);
                        counter++;
                    }
                }

                long end = bw.BaseStream.Position;
                bw.BaseStream.Seek(pos, SeekOrigin.Begin);
                // The size excludes its own 4-byte field. For example, one 10-byte body gives
                // 4+4+10 = 18 bytes of entry. Since end minus pos is 22, the stored size is 22-4 =
                // 18.
                bw.Write((int)(end - pos - 4));

                // Returns to the end so the next chunk follows this one rather than overwriting
                // it.
                bw.BaseStream.Seek(end, SeekOrigin.Begin);

                bw.Write(4);
                pos = bw.BaseStream.Position;
                bw.Write(0);

                counter = 0;

                // Chunk 4 holds type-3 particles, with indices starting again at zero.
                foreach (DummyParticle p in lib.Objects)
                {
                    if (p.Type == 3)
                    {
                        bw.Write(counter);
                        bw.Write(p.Body.Length);
                        bw.Write(p.Body);
                        counter++;
                    }
                }

                end = bw.BaseStream.Position;
                bw.BaseStream.Seek(pos, SeekOrigin.Begin);
                bw.Write((int)(end - pos - 4));

                bw.BaseStream.Seek(end, SeekOrigin.Begin);
            }
        }

        static void Export(string fileName)
        {
            DummyParticleLib lib = new DummyParticleLib();
            lib.Load(fileName);

            using (StreamWriter sw = new StreamWriter(new FileStream(Path.ChangeExtension(fileName, ".ltx"), FileMode.Create)))
            {
                sw.WriteLine("version={0}", lib.Version);
            }
            string dir = Path.GetDirectoryName(fileName);
            foreach(DummyParticle p in lib.Objects)
            {
                string exten = "";
                switch(p.Type)
                {
                    case 1:
                        exten = ".pe";
                        break;

                    case 3:
                        exten = ".pg";
                        break;

                    case 2:
                    default:
                        exten = ".particle";
                        break;
                }
                // Particle names may contain folders. Any resolved path that falls outside the
                // library's directory is skipped.
                string fullName = Path.GetFullPath(Path.Combine(dir, p.Name + exten));
                if (!IsUnderDirectory(dir, fullName))
                {
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(fullName));
                using (BinaryWriter bw = new BinaryWriter(new FileStream(fullName, FileMode.Create)))
                {
                    bw.Write(p.Body);
                }
            }
        }

        private static bool IsUnderDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            // Ensures a trailing separator before comparing, so a base of C:\data does not match
            // C:\database\x.
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Calls func once for each file under d, in any subfolder, whose extension starts with p.
        /// </summary>
        private static void EnumAllFiles(DirectoryInfo d, FileHandler func)
        {
            FileInfo[] files = d.GetFiles("*.p*", SearchOption.AllDirectories);
            foreach (FileInfo s in files)
            {
                func(s);
            }
        }
    }
}
