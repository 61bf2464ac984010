/*
 * Converts a level cross table between a chunked binary file and a line-based text form. Read and
 * Write handle the binary side. Chunk 0 holds the Header and chunk 1 holds EdgeCount fixed-size
 * Edge records, so the header must be loaded before the edge array can be sized. Export and Import
 * write and parse an INI-like text made of a [header] section followed by edge_N lines. Import
 * also sizes the edge array from the header's edge count.
 */
using System;
using System.IO;

namespace StalkerLib.CrossTable
{
	public class Header
	{
		public UInt32 Version;
		public UInt32 EdgeCount;
		public UInt32 VertexCount;
		public Guid LevelGuid;
		public Guid GameGuid;

		/// <summary>
		/// Reads the binary layout, which is three 32-bit counts and then two 16-byte GUIDs for 44
		/// bytes in total, in the same order Write emits them.
		/// </summary>
		public Header(BinaryReader r)
		{
			this.Version = r.ReadUInt32();
			this.EdgeCount = r.ReadUInt32();
			this.VertexCount = r.ReadUInt32();
			this.LevelGuid = new Guid(r.ReadBytes(16));
			this.GameGuid = new Guid(r.ReadBytes(16));
		}

		/// <summary>
		/// Импорт
		/// </summary>
		public Header(StreamReader r)
		{
			// Parses "key = value" lines until an empty line or the end of the stream. A line
			// starting with '[' also ends parsing, and that line is consumed. Unknown keys are
			// skipped and missing keys stay zero. For example, "edge_count = 12" splits on '='
			// into "edge_count " and " 12", which is why the key is trimmed before it is matched.
			char[] tch = { '=' };
			while (true)
			{
				var str = r.ReadLine();
				if (str == null || str == "") break;
				if (str[0] == '[') return;
				var tstrs = str.Split(tch);
				var tid = tstrs[0].Trim();
				switch (tid)
				{
					case "version":
						this.Version = Convert.ToUInt32(tstrs[1]);
						break;

					case "edge_count":
						this.EdgeCount = Convert.ToUInt32(tstrs[1]);
						break;

					case "vertex_count":
						this.VertexCount = Convert.ToUInt32(tstrs[1]);
						break;

					case "level_guid":
						this.LevelGuid = new Guid(tstrs[1]);
						break;

					case "game_guid":
						this.GameGuid = new Guid(tstrs[1]);
						break;
				}
			}
		}

		public void Write(BinaryWriter w)
		{
			w.Write(this.Version);
			w.Write(this.EdgeCount);
			w.Write(this.VertexCount);
			w.Write(this.LevelGuid.ToByteArray());
			w.Write(this.GameGuid.ToByteArray());
		}

		public void Export(StreamWriter w)
		{
			w.WriteLine("[header]");
			w.WriteLine("version = {0}", this.Version);
			w.WriteLine("edge_count = {0}", this.EdgeCount);
			w.WriteLine("vertex_count = {0}", this.VertexCount);
			w.WriteLine("level_guid = {0}", this.LevelGuid.ToString());
			w.WriteLine("game_guid = {0}", this.GameGuid.ToString());
			w.WriteLine(); // Перевод строки
		}
	};

	public class Edge
	{
		public UInt16 Unk1;
		public UInt16 Unk2;
		public UInt16 Unk3;

		public Edge(BinaryReader r)
		{
			this.Unk1 = r.ReadUInt16();
			this.Unk2 = r.ReadUInt16();
			this.Unk3 = r.ReadUInt16();
		}

		public Edge(UInt16 unk1, UInt16 unk2, UInt16 unk3)
		{
			this.Unk1 = unk1;
			this.Unk2 = unk2;
			this.Unk3 = unk3;
		}
	};

	public class CrossTable
	{
		private Header _header;
		private Edge[] _edges;

		public void Read(String file)
		{
			using var cf = new ChunkedFile(file);
			var ch = cf.OpenChunk();
			if (ch.Index == 0) this._header = new Header(cf.Reader);
			cf.CloseChunk();
			ch = cf.OpenChunk();
			if (ch.Index == 1)
			{
				// The edge count comes from the header chunk, so chunk 0 must have been read
				// before this point.
				this._edges = new Edge[this._header.EdgeCount];
				for (int i = 0; i < _edges.Length; i++) _edges[i] = new Edge(cf.Reader);
			}
			cf.CloseChunk();
		}

		public void Write(String file)
		{
			using var w = new BinaryWriter(new FileStream(file, FileMode.Create));

			// Each chunk starts with a 32-bit id and a 32-bit byte size. The header chunk's size
			// is 4+4+4+16+16 = 44 bytes.
			UInt32 idx = 0;
			w.Write(idx);
			idx = 44;
			w.Write(idx);

			// header
			_header.Write(w);

			// edges
			idx = 0x00000001;
			w.Write(idx);
			// Each edge is three 16-bit values, or 6 bytes, so 10 edges give a chunk size of 60.
			idx = Convert.ToUInt32(_edges.Length * 6);
			w.Write(idx);
			for (int i = 0; i < _edges.Length; i++)
			{
				w.Write(_edges[i].Unk1);
				w.Write(_edges[i].Unk2);
				w.Write(_edges[i].Unk3);
			}
			w.Close();
		}

		/// <summary>
		/// Экспорт в текстовый формат
		/// </summary>
		public void Export(String file)
		{
			using var sw = new StreamWriter(new FileStream(file, FileMode.Create));
			this._header.Export(sw);

			for (int i = 0; i < _edges.Length; i++)
				sw.WriteLine("edge_{0} = {1}, {2}, {3}", i, _edges[i].Unk1, _edges[i].Unk2, _edges[i].Unk3);

			sw.Close();
		}

		/// <summary>
		/// Импорт из текстового файла
		/// </summary>
		public void Import(String file)
		{
			using var sr = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read));
			// Edges are stored in file order using this counter, and the number inside each edge_N
			// name is ignored.
			int edge = 0;
			char[] tch = { '=', ',', ',' };
			while (true)
			{
				var lstr = sr.ReadLine();
				if (lstr == null) break;
				if (lstr == "[header]")
				{
					this._header = new Header(sr);
					this._edges = new Edge[this._header.EdgeCount];
					continue;
				}
				if (lstr.StartsWith("edge_"))
				{
					// A line such as "edge_3 = 1, 2, 3" splits into "edge_3 ", " 1", " 2" and "
					// 3", so entries 1 to 3 hold the three values.
					var tstrs = lstr.Split(tch);
					this._edges[edge] = new Edge(
						Convert.ToUInt16(tstrs[1]), Convert.ToUInt16(tstrs[2]), Convert.ToUInt16(tstrs[3]));
					edge++;
				}
			}
			sr.Close();
		}
	}
}
