/*
 * Writes little-endian values and nested chunks to a BinaryWriter. open_chunk and close_chunk must
 * be paired innermost first, because the stack of pending size positions is popped in reverse
 * order and the stream must be seekable.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace StalkerLib
{
    public class Writer
    {
        private BinaryWriter _w;
        private Stack<long> _chunkSizePosArray;

        public Writer(BinaryWriter w)
        {
            _w = w;
            _chunkSizePosArray = new Stack<long>();
        }

        public void open_chunk(uint id)
        {
            _w.Write(id);
            // Remembers where the size word goes and writes a zero placeholder that close_chunk
            // fills in later.
            _chunkSizePosArray.Push(_w.BaseStream.Position);
            _w.Write((UInt32)0);
        }

        public void close_chunk()
        {
            long pos = _chunkSizePosArray.Pop();
            long posEnd = _w.BaseStream.Position;

            // The size counts the bytes after the size word: a size word at offset 4 and an end at
            // 20 give 20 - 4 - 4 = 12.
            uint size = (uint)(posEnd - pos - 4);

            _w.BaseStream.Seek(pos, SeekOrigin.Begin);
            _w.Write(size);
            _w.BaseStream.Seek(posEnd, SeekOrigin.Begin);
        }

        public void w_u16(UInt16 value)
        {
            _w.Write(value);
        }

        public void w_u32(UInt32 value)
        {
            _w.Write(value);
        }

        public void w_s32(Int32 value)
        {
            _w.Write(value);
        }

        public void w_sz(string s)
        {
            // Each character goes through the writer's encoding and a zero character follows,
            // matching Reader.r_sz.
            foreach (char c in s)
            {
                _w.Write(c);
            }
            _w.Write((char)0);
        }

        public void w_float(float value)
        {
            _w.Write(value);
        }

        public void w_bytes(byte[] buf)
        {
            _w.Write(buf);
        }

        public void w_bytes(byte[] buf, int count)
        {
            _w.Write(buf, 0, count);
        }

        /// <summary>
        /// The layout matches Reader.r_matrix: each axis vector is followed by its fourth-column
        /// float.
        /// </summary>
        public void w_matrix(FMatrix xForm)
        {
            w_vec3(xForm.i);
            w_float(xForm._14);
            w_vec3(xForm.j);
            w_float(xForm._24);
            w_vec3(xForm.k);
            w_float(xForm._34);
            w_vec3(xForm.c);
            w_float(xForm._44);
        }

        private void w_vec3(FVector value)
        {
            w_float(value.X);
            w_float(value.Y);
            w_float(value.Z);
        }

    }
}
