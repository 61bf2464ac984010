/*
 * One level record: a zero-terminated name, an offset point, a one-byte id, a zero-terminated
 * section name and a 16-byte GUID.
 */
using System.IO;

namespace StalkerLib.GameGraph2
{
    public class Level
    {
        public string Name;
        public Point Offset;
        public byte Id;
        public string SectionName;
        public System.Guid LevelGuid;

        public Level(BinaryReader r)
        {
            Name = "";
            while (true)
            {
                // Names are read one character at a time through the reader's encoding until a
                // zero character; the terminator is not kept.
                char c = r.ReadChar();
                if (c == 0)
                    break;
                Name += c;
            }

            Offset = new Point(r);
            Id = r.ReadByte();
            SectionName = "";
            while (true)
            {
                char c = r.ReadChar();
                if (c == 0)
                    break;
                SectionName += c;
            }
            LevelGuid = new System.Guid(r.ReadBytes(0x10));
        }

        public void Save(BinaryWriter w)
        {
            // Save writes each char through the writer's encoding and adds a single zero byte
            // after each string, matching the reader's terminator.
            byte b = 0x00;
            for (int i = 0; i < Name.Length; i++)
                w.Write(Name[i]);

            w.Write(b);

            w.Write(Offset.X);
            w.Write(Offset.Y);
            w.Write(Offset.Z);
            w.Write(Id);

            for (int i = 0; i < SectionName.Length; i++)
                w.Write(SectionName[i]);

            w.Write(b);
            w.Write((LevelGuid.ToByteArray()));
        }
    }
}
