/*
 * Keeps a node link as 12 raw bytes, read and written back unchanged.
 */
using System.IO;

namespace StalkerLib.LevelAi
{
    class AiLink
    {
        byte[] _data;

        public AiLink(BinaryReader r)
        {
            _data = r.ReadBytes(12);
        }

        public void Write(BinaryWriter w)
        {
            w.Write(_data);
        }
    }
}
