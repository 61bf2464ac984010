/*
 * Opens a file read-only and walks its nested chunks. OpenChunk reads an index and a size at the
 * current position and pushes the new chunk; CloseChunk pops the newest one and moves the stream
 * to its end. Calls must pair innermost first, because the stack decides which chunk closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace StalkerLib
{
    public class ChunkedFile : IDisposable
    {
        public BinaryReader Reader;

        private Stack<Chunk> _openChunks;

        /// <summary>
        /// GetEncoding(1251) in the constructor only works once this provider is registered, so the
        /// registration runs before any instance is created.
        /// </summary>
        static ChunkedFile()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public ChunkedFile(string fileName)
        {
            Reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read), Encoding.GetEncoding(1251));
            _openChunks = new Stack<Chunk>();
        }

        public Chunk OpenChunk()
        {
            // At end of stream OpenChunk returns null instead of reading an eight-byte header.
            if (Reader.BaseStream.Position >= Reader.BaseStream.Length)
            {
                return null;
            }
            Chunk c = new Chunk(Reader.ReadUInt32(), Reader.ReadUInt32(), Reader);
            _openChunks.Push(c);
            return c;
        }

        public void CloseChunk()
        {
            _openChunks.Pop().Close();
        }

        public void Dispose()
        {
            Reader.Close();
        }
    }
}
