/*
 * Describes one chunk of a binary stream by its index and size. It also holds a Reader over the
 * same data and records where the chunk ends, so Close moves the stream past any bytes still
 * unread.
 */
using System.IO;

namespace StalkerLib
{
    public class Chunk
    {
        public uint Index;
        public uint Size;
        public Reader Reader;

        private BinaryReader _r;
        private long _end;

        public Chunk(uint index, uint size, BinaryReader r)
        {
            Index = index;
            Size = size;
            _r = r;
            // The end offset is counted from the position just after the header, so a chunk of
            // size 8 whose data starts at offset 100 ends at 108.
            _end = r.BaseStream.Position + size;
            Reader = new Reader(r, size);
        }

        public void Close()
        {
            Close(true);
        }

        public void Close(bool checkEnd)
        {
            _r.BaseStream.Position = _end;
        }
    }
}
