using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace StalkerLib.Tests
{
    // Builds the little-endian files that the tests feed to the library and the program.
    static class Bin
    {
        public static byte[] Cat(params byte[][] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }

        public static byte[] Make(Action<BinaryWriter> fill)
        {
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                fill(w);
            }
            return ms.ToArray();
        }

        public static byte[] Chunk(uint id, params byte[][] parts)
        {
            byte[] data = Cat(parts);
            return Cat(U32(id, (uint)data.Length), data);
        }

        public static byte[] U16(ushort v)
        {
            return BitConverter.GetBytes(v);
        }

        public static byte[] U32(params uint[] v)
        {
            return Make(w => { foreach (uint x in v) w.Write(x); });
        }

        public static byte[] F32(params float[] v)
        {
            return Make(w => { foreach (float x in v) w.Write(x); });
        }

        public static byte[] Sz(string s)
        {
            return Cat(s.Select(c => (byte)c).ToArray(), new byte[1]);
        }

        public static string File(byte[] data, string name = "file")
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
            System.IO.File.WriteAllBytes(path, data);
            return path;
        }

        // Throws while any stream still holds the file open.
        public static void AssertClosed(string path)
        {
            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        public static byte[] Saved(Action<Writer> save)
        {
            return Make(w => save(new Writer(w)));
        }

        // Runs SELMENEX as its command line does.
        public static void Selmenex(params string[] args)
        {
            Assembly.Load("SELMENEX").EntryPoint.Invoke(null, new object[] { args });
        }
    }
}
