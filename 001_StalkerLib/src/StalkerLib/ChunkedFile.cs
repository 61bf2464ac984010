using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace StalkerLib
{
    public class ChunkedFile : IDisposable
    {
        public BinaryReader Reader;

        private Stack<long> _chunkEnds;

        static ChunkedFile()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public ChunkedFile(string fileName)
        {
            Reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read), Encoding.GetEncoding(1251));
            _chunkEnds = new Stack<long>();
        }

        public Chunk OpenChunk()
        {
            if (Reader.BaseStream.Position >= Reader.BaseStream.Length)
            {
                return null;
            }
            Chunk c = new Chunk(Reader.ReadUInt32(), Reader.ReadUInt32(), Reader);
            _chunkEnds.Push(Reader.BaseStream.Position + c.Size);
            return c;
        }

        public void CloseChunk()
        {
            Reader.BaseStream.Position = _chunkEnds.Pop();
        }

        public void Dispose()
        {
            Reader.Close();
        }
    }
}
