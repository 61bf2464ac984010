/*
 * Loads a shader library file made of top-level chunks. These are a raw constants blob, a raw
 * matrices blob, a blenders chunk with one nested chunk per blender description, and a list of
 * names. Chunk indices 0 to 3 map onto ChunkId in declaration order, and indices outside that
 * range match no case.
 */
using System.Collections.Generic;

namespace StalkerLib.ShadersLib
{
    public class ShadersLib
    {
        public enum ChunkId
        {
            CONSTANTS,
            MATRICES,
            BLENDERS,
            NAMES
        }

        byte[] Constants;
        byte[] Matrices;

        /// <summary>
        /// Uses a fixed layout of an 8-byte class id, a 128-byte name field and a 32-byte owner
        /// field, followed by 4, 2 and 2 bytes, for 176 bytes per description.
        /// </summary>
        private class BlenderDesc
        {
            ulong Clsid;
            string Name;
            string Owner;
            uint Time;
            ushort Version;
            ushort Reserved;

            public BlenderDesc(Reader r)
            {
                Clsid = r.r_u64();
                Name = r.r_s(128);
                Owner = r.r_s(32);
                Time = r.r_u32();
                Version = r.r_u16();
                Reserved = r.r_u16();
            }
        }

        List<string> Names;

        public void Load(string fileName)
        {
            using var cf = new ChunkedFile(fileName);

            while (true)
            {
                var ch = cf.OpenChunk();
                if (ch == null) break;

                switch ((ChunkId)ch.Index)
                {
                    case ChunkId.CONSTANTS:
                        Constants = ch.Reader.r_bytes((int)ch.Size);
                        break;

                    case ChunkId.MATRICES:
                        Matrices = ch.Reader.r_bytes((int)ch.Size);
                        break;

                    case ChunkId.BLENDERS:
                        // The blenders chunk's end offset is captured before any nested chunk is
                        // opened. Nested chunks are then read until the stream position reaches
                        // that offset, and n counts them.
                        var end = cf.Reader.BaseStream.Position + ch.Size;
                        var n = 0;
                        while (cf.Reader.BaseStream.Position < end)
                        {
                            ch = cf.OpenChunk();
                            var bd = new BlenderDesc(ch.Reader);
                            cf.CloseChunk();
                            n++;
                        }
                        break;

                    case ChunkId.NAMES:
                        // The names chunk starts with a 32-bit count followed by that many
                        // strings, and the list is pre-sized to that count.
                        var m = ch.Reader.r_u32();
                        Names = new List<string>((int)m);
                        for (uint i = 0; i < m; i++)
                        {
                            var name = ch.Reader.r_sz();
                            Names.Add(name);
                        }
                        break;
                }
                cf.CloseChunk();
            }
        }
    }
}
