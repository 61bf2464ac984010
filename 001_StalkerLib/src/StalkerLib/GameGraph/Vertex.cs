/*
 * Holds one game graph vertex and converts it between a 42-byte binary record, key = value text,
 * and the ggtool dump. On read, the binary offsets to its edges and level points become array
 * indices; on save they become offsets again, using block starts supplied by GameGraph. GameGraph
 * fills or rewrites the edges and points lists, EdgeIndex, LevelPointIndex and NewIndex when it
 * reads or imports.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;

namespace StalkerLib.GameGraph
{
	public class Vertex
	{
		public Point LevelPoint;
		public Point GamePoint;
		public byte LevelId;
		public UInt32 LevelVertexId;
		public UInt32 Type; //vertex_type (4)
		/// <summary>
		/// These are the raw offsets as read. Save ignores them and recomputes offsets from
		/// EdgeIndex and LevelPointIndex.
		/// </summary>
		public UInt32 EdgeOffset;
		public UInt32 LevelPointOffset;
		public byte EdgeCount;
		public byte LevelPointCount;

		/// <summary>
		/// Positions in GameGraph's edge and level point arrays; together with the counts, they
		/// mark out this vertex's block of records.
		/// </summary>
		public int EdgeIndex;
		public int LevelPointIndex;
		public int NewIndex;

		public List<Edge> edges;
		public List<LevelPoint> points;

		/// <summary>
		/// The record holds two points, a level id byte, a 3-byte level vertex id, the type, two
		/// offsets and two count bytes, 42 bytes in all.
		/// </summary>
		public Vertex(BinaryReader r, uint EdgesStart, uint LevelPointsStart)
		{
			LevelPoint = new Point(r);
			GamePoint = new Point(r);

			LevelId = r.ReadByte();
			// Operands are evaluated left to right, so the first byte is the lowest. For example,
			// bytes 0x34, 0x12, 0x01 give 52 + 4608 + 65536 = 70196.
			LevelVertexId = Convert.ToUInt32(r.ReadByte() + (r.ReadByte() << 8) + (r.ReadByte() << 16));
			Type = r.ReadUInt32();
			EdgeOffset = r.ReadUInt32();
			LevelPointOffset = r.ReadUInt32();
			EdgeCount = r.ReadByte();
			LevelPointCount = r.ReadByte();

			// Edge records are 6 bytes and level point records 20, so an EdgeOffset of EdgesStart
			// + 12 gives EdgeIndex 2. The subtraction is unsigned.
			EdgeIndex = Convert.ToInt32((EdgeOffset - EdgesStart) / 6);
			LevelPointIndex = Convert.ToInt32((LevelPointOffset - LevelPointsStart) / 20);
		}

		/// <summary>
		/// A section ends at a blank line or at a '[' line, which is consumed; unknown keys are
		/// ignored.
		/// </summary>
		public Vertex(StreamReader r)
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
					case "level_point":
						char[] delimiters = new char[2] { ',', ',' };
						string[] val = pair[1].Split(delimiters);
						LevelPoint = new Point();
						LevelPoint.X = Convert.ToSingle(val[0], CultureInfo.InvariantCulture);
						LevelPoint.Y = Convert.ToSingle(val[1], CultureInfo.InvariantCulture);
						LevelPoint.Z = Convert.ToSingle(val[2], CultureInfo.InvariantCulture);
						break;
					case "game_point":
						delimiters = new char[2] { ',', ',' };
						val = pair[1].Split(delimiters);
						GamePoint = new Point();
						GamePoint.X = Convert.ToSingle(val[0], CultureInfo.InvariantCulture);
						GamePoint.Y = Convert.ToSingle(val[1], CultureInfo.InvariantCulture);
						GamePoint.Z = Convert.ToSingle(val[2], CultureInfo.InvariantCulture);
						break;
					case "level_id":
						LevelId = Convert.ToByte(pair[1]);
						break;
					case "level_vertex_id":
						LevelVertexId = Convert.ToUInt32(pair[1]);
						break;
					case "vertex_type":
						// vertex_type is four decimal bytes, lowest first, so "1,2,3,4" gives 1 +
						// 2*256 + 3*65536 + 4*16777216 = 67305985. Fewer than four parts throw
						// IndexOutOfRangeException.
						delimiters = new char[3] { ',', ',', ',' };
						val = pair[1].Split(delimiters);
						Type = Convert.ToUInt32(val[0]) + Convert.ToUInt32(val[1]) * 256 + Convert.ToUInt32(val[2]) * 256 * 256 + Convert.ToUInt32(val[3]) * 256 * 256 * 256;
						break;
					// "edges = 10, 3" gives start index 10 and count 3; integer conversion accepts
					// the space after the comma.
					case "edges":
						delimiters = new char[1] { ',' };
						val = pair[1].Split(delimiters);
						EdgeIndex = Convert.ToInt32(val[0]);
						EdgeCount = Convert.ToByte(val[1]);
						break;
					case "level_points":
						delimiters = new char[1] { ',' };
						val = pair[1].Split(delimiters);
						LevelPointIndex = Convert.ToInt32(val[0]);
						LevelPointCount = Convert.ToByte(val[1]);
						break;
				}
			}
		}


		/// <summary>
		/// Export writes exactly the same lines.
		/// </summary>
		public void ExportAsGgtool(StreamWriter w)
		{
			w.WriteLine(string.Format(CultureInfo.InvariantCulture, "level_point = {0},{1},{2}", Convert.ToDouble(LevelPoint.X), Convert.ToDouble(LevelPoint.Y), Convert.ToDouble(LevelPoint.Z)));
			w.WriteLine(string.Format(CultureInfo.InvariantCulture, "game_point = {0},{1},{2}", Convert.ToDouble(GamePoint.X), Convert.ToDouble(GamePoint.Y), Convert.ToDouble(GamePoint.Z)));
			w.WriteLine("level_id = {0}", LevelId);
			w.WriteLine("level_vertex_id = {0}", LevelVertexId);
			// This is the inverse of the vertex_type parser: 67305985 is written as "1,2,3,4".
			w.WriteLine("vertex_type = {0},{1},{2},{3}", Type % 256, (Type >> 8) % 256, (Type >> 16) % 256, (Type >> 24) % 256);
			w.WriteLine("edges = {0}, {1}", EdgeIndex, EdgeCount);
			w.WriteLine("level_points = {0}, {1}", LevelPointIndex, LevelPointCount);
			w.WriteLine();
		}
		public void Export(StreamWriter w)
		{
			w.WriteLine(string.Format(CultureInfo.InvariantCulture, "level_point = {0},{1},{2}", Convert.ToDouble(LevelPoint.X), Convert.ToDouble(LevelPoint.Y), Convert.ToDouble(LevelPoint.Z)));
			w.WriteLine(string.Format(CultureInfo.InvariantCulture, "game_point = {0},{1},{2}", Convert.ToDouble(GamePoint.X), Convert.ToDouble(GamePoint.Y), Convert.ToDouble(GamePoint.Z)));
			w.WriteLine("level_id = {0}", LevelId);
			w.WriteLine("level_vertex_id = {0}", LevelVertexId);
			w.WriteLine("vertex_type = {0},{1},{2},{3}", Type % 256, (Type >> 8) % 256, (Type >> 16) % 256, (Type >> 24) % 256);
			w.WriteLine("edges = {0}, {1}", EdgeIndex, EdgeCount);
			w.WriteLine("level_points = {0}, {1}", LevelPointIndex, LevelPointCount);
			w.WriteLine();
		}


		/// <summary>
		/// Writes the fields in the binary constructor's order.
		/// </summary>
		public void Save(BinaryWriter w, uint EdgesStart, uint LevelPointsStart)
		{
			w.Write(LevelPoint.X);
			w.Write(LevelPoint.Y);
			w.Write(LevelPoint.Z);
			w.Write(GamePoint.X);
			w.Write(GamePoint.Y);
			w.Write(GamePoint.Z);
			w.Write(LevelId);
			byte b;
			// Only the low 24 bits of LevelVertexId are written, low byte first; any higher bits
			// are dropped.
			b = Convert.ToByte(LevelVertexId%256);
			w.Write(b);
			b = Convert.ToByte((LevelVertexId >> 8) % 256);
			w.Write(b);
			b = Convert.ToByte((LevelVertexId >> 16) % 256);
			w.Write(b);
			w.Write(Type);
			// Offsets are rebuilt from the indices; for example, EdgeIndex 2 with EdgesStart 4200
			// is written as 4212.
			w.Write(Convert.ToUInt32(EdgesStart+EdgeIndex*6));
			w.Write(Convert.ToUInt32(LevelPointsStart+LevelPointIndex*20));
			w.Write(EdgeCount);
			w.Write(LevelPointCount);
		}
	}
}
