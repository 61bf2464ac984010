/*
 * Holds one level entry of the game graph and converts it between the binary record, the key =
 * value text of level files, and the ggtool dump. GameGraph uses Id to match vertices and NewIndex
 * when renumbering.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;

namespace StalkerLib.GameGraph
{
	public class Level
	{
		public string Name;
		public Point Offset;
		public byte Id;
		public string SectionName;
		public Guid LevelGuid;
		public int NewIndex;

		public List<Vertex> vertexes;

		/// <summary>
		/// Name and SectionName are null-terminated strings read one char at a time through the
		/// reader's encoding. They are followed by the offset point, a one-byte id and a 16-byte
		/// GUID.
		/// </summary>
		public Level(BinaryReader r)
		{
			Name = "";
			while (true)
			{
				char c = r.ReadChar();
				if (c == (char)0)
					break;
				Name += c;
			}
			Offset = new Point(r);
			Id = r.ReadByte();
			SectionName = "";
			while (true)
			{
				char c = r.ReadChar();
				if (c == (char)0)
					break;
				SectionName += c;
			}
			LevelGuid = new Guid(r.ReadBytes(16));			
		}

		/// <summary>
		/// Reads key = value lines until a blank line or a line starting with '['. That ending line
		/// is consumed, so sections must be separated by blank lines. Unknown keys are skipped, and
		/// missing keys keep their default values.
		/// </summary>
		public Level(StreamReader r)
		{
			char[] delimiter = new char[1] { '=' };

			while (true)
			{
				string l = r.ReadLine();
				if (l == "")
					break;

				if (l[0] == '[')
					break;

				string[] pair = l.Split(delimiter);

				switch (pair[0].Trim())
				{
					case "level_name":
						Name = pair[1].Trim();
						break;
					case "offset":
						// Expects exactly three invariant-culture numbers separated by commas,
						// such as "1.5,0,-2".
						char[] delimiters = new char[2] { ',', ',' };
						string[] val = pair[1].Split(delimiters);
						Offset = new Point();
						Offset.X = Convert.ToSingle(val[0], CultureInfo.InvariantCulture);
						Offset.Y = Convert.ToSingle(val[1], CultureInfo.InvariantCulture);
						Offset.Z = Convert.ToSingle(val[2], CultureInfo.InvariantCulture);
						break;
					case "level_id":
						Id = Convert.ToByte(pair[1]);
						break;
					case "section_name":
						SectionName = pair[1].Trim();
						break;
					case "guid":
						LevelGuid = new Guid(pair[1]);
						break;
				}
			}
		}


		/// <summary>
		/// Unlike Export, this writes no [header] line and no guid.
		/// </summary>
		public void ExportAsGgtool(StreamWriter w)
		{
			w.WriteLine("level_name = {0}", Name);
			w.WriteLine(string.Format(CultureInfo.InvariantCulture, "offset = {0},{1},{2}", Offset.X, Offset.Y, Offset.Z));
			w.WriteLine("level_id = {0}", Id);
			w.WriteLine("section_name = {0}", SectionName);
			w.WriteLine();
		}
		public void Export(StreamWriter w)
		{
			w.WriteLine("[header]");			
			w.WriteLine("level_name = {0}", Name);
			w.WriteLine(string.Format(CultureInfo.InvariantCulture, "offset = {0},{1},{2}", Offset.X, Offset.Y, Offset.Z));
			w.WriteLine("level_id = {0}", Id);
			w.WriteLine("section_name = {0}", SectionName);
			w.WriteLine("guid = {0}", LevelGuid);
			w.WriteLine();
		}
		/// <summary>
		/// Mirrors the binary constructor. Chars go through the writer's encoding, each string ends
		/// with a zero byte, and the GUID bytes round-trip through ToByteArray.
		/// </summary>
		public void Save(BinaryWriter w)
		{
			byte zero = 0;
			for (int i = 0; i < Name.Length; i++)
				w.Write(Name[i]);
			w.Write(zero);
			w.Write(Offset.X);
			w.Write(Offset.Y);
			w.Write(Offset.Z);
			w.Write(Id);
			for (int i = 0; i < SectionName.Length; i++)
				w.Write(SectionName[i]);
			w.Write(zero);
			w.Write(LevelGuid.ToByteArray());
		}
	}
}
