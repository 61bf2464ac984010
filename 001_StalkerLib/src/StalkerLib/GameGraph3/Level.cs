/*
 * One level record, read for versions 3 and up and always written with section name and GUID: a
 * zero-terminated name, an offset, an id, three bytes, then the section name and a 16-byte GUID.
 */
using System.Globalization;
using System.IO;

namespace StalkerLib.GameGraph3
{
    public class Level
    {
        public string Name;
        public Point Offset;
        public byte Id;
        public string SectionName;
        public System.Guid LevelGuid;

        public Level(BinaryReader r, byte version)
        {
            Name = "";
            while (true)
            {
                char c = r.ReadChar();
                if (c == 0)
                    break;
                Name += c;
            }

            Offset = new Point(r);
            Id = r.ReadByte();
            // The three bytes after the id are skipped on read and written back as zeros.
            r.ReadBytes(3);

            SectionName = "";
            // Version 3 records end after those bytes, leaving SectionName empty and LevelGuid
            // unread.
            if (version > AiVersion.AI_VERSION_3)
            {
                while (true)
                {
                    char c = r.ReadChar();
                    if (c == 0)
                        break;
                    SectionName += c;
                }
                LevelGuid = new System.Guid(r.ReadBytes(0x10));
            }
        }

        public void Save(BinaryWriter w)
        {
            byte b = 0x00;
            for (int i = 0; i < Name.Length; i++)
                w.Write(Name[i]);

            // One zero byte terminates each string written character by character.
            w.Write(b);

            w.Write(Offset.X);
            w.Write(Offset.Y);
            w.Write(Offset.Z);
            w.Write(Id);
            w.Write(new byte[3]);

            for (int i = 0; i < SectionName.Length; i++)
                w.Write(SectionName[i]);

            w.Write(b);
            w.Write((LevelGuid.ToByteArray()));
        }

        internal void Export(StreamWriter w)
        {
            w.WriteLine("[header]");
            w.WriteLine("level_name = {0}", Name);
            // Invariant culture keeps the decimal point a dot, so it cannot be confused with the
            // commas between coordinates.
            w.WriteLine(string.Format(CultureInfo.InvariantCulture, "offset = {0},{1},{2}", Offset.X, Offset.Y, Offset.Z));
            w.WriteLine("level_id = {0}", Id);
            w.WriteLine("section_name = {0}", SectionName);
            w.WriteLine("guid = {0}", LevelGuid);
            w.WriteLine();
        }

        /// <summary>
        /// Displays as the id, a dash and the name.
        /// </summary>
        public override string ToString() => Id + " - " + Name;
    }
}
