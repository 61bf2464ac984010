/*
 * Holds one level point: a position, a level vertex id and a distance. It is stored either as a
 * 20-byte binary record (three floats, a uint and a float) or as key = value text, and GameGraph
 * sets NewIndex when renumbering.
 */
using System;
using System.Globalization;
using System.IO;

namespace StalkerLib.GameGraph
{
	public class LevelPoint
	{
		public Point Coor;
		public UInt32 LevelVertexId;
		public float Distance;
		public int NewIndex;

		public LevelPoint(BinaryReader r)
		{
			Coor = new Point(r);
			LevelVertexId = r.ReadUInt32();
			Distance = r.ReadSingle();
		}

		/// <summary>
		/// A section ends at a blank line or at a '[' line, which is consumed. Distance is parsed
		/// with the current culture, while the point uses the invariant culture.
		/// </summary>
		public LevelPoint(StreamReader r)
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
					case "point":
						char[] delimiters = new char[2] { ',', ',' };
						string[] val = pair[1].Split(delimiters);
						Coor = new Point();
						Coor.X = Convert.ToSingle(val[0], CultureInfo.InvariantCulture);
						Coor.Y = Convert.ToSingle(val[1], CultureInfo.InvariantCulture);
						Coor.Z = Convert.ToSingle(val[2], CultureInfo.InvariantCulture);
						break;
					case "level_vertex_id":
						LevelVertexId = Convert.ToUInt32(pair[1]);
						break;
					case "distance":
						Distance = Convert.ToSingle(pair[1]);
						break;
				}
			}
		}


		/// <summary>
		/// Writes the same lines as Export, formatting distance with the current culture.
		/// </summary>
		public void ExportAsGgtool(StreamWriter w)
		{
			w.WriteLine(string.Format(CultureInfo.InvariantCulture, "point = {0},{1},{2}", Convert.ToDouble(Coor.X), Convert.ToDouble(Coor.Y), Convert.ToDouble(Coor.Z)));
			w.WriteLine("level_vertex_id = {0}", LevelVertexId);
			w.WriteLine("distance = {0}", Convert.ToDouble(Distance));
			w.WriteLine();
		}
		public void Export(StreamWriter w)
		{
			w.WriteLine(string.Format(CultureInfo.InvariantCulture, "point = {0},{1},{2}", Convert.ToDouble(Coor.X), Convert.ToDouble(Coor.Y), Convert.ToDouble(Coor.Z)));
			w.WriteLine("level_vertex_id = {0}", LevelVertexId);
			w.WriteLine("distance = {0}", Convert.ToDouble(Distance));
			w.WriteLine();
		}

		/// <summary>
		/// Field order and sizes must stay in step with the binary constructor and with the 20-byte
		/// stride that Vertex and GameGraph use.
		/// </summary>
		public void Save(BinaryWriter w)
		{
			w.Write(Coor.X);
			w.Write(Coor.Y);
			w.Write(Coor.Z);
			w.Write(LevelVertexId);
			w.Write(Distance);
		}
	}
}
