/*
 * Holds one graph edge, a target vertex id and a distance, read from a binary stream or from "key
 * = value" text lines, and written back in either form.
 */
using System;
using System.IO;

namespace StalkerLib.GameGraph
{
	public class Edge
	{
		public UInt16 GameVertexId;
		public float Distance;
		public int NewIndex;

		public Edge(BinaryReader r)
		{
			GameVertexId = r.ReadUInt16();
			Distance = r.ReadSingle();			
		}

		public Edge(StreamReader r)
		{
			char[] delimiter = new char[1] { '=' };

			// Reads lines until a blank line or a line starting with '['. That ending line is
			// consumed here, and keys other than the two below are ignored.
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
					case "game_vertex_id":
						GameVertexId = Convert.ToUInt16(pair[1]);
						break;
					case "distance":
						Distance = Convert.ToSingle(pair[1]);
						break;
				}
			}
		}


		public void ExportAsGgtool(StreamWriter w)
		{
			w.WriteLine("game_vertex_id = {0}", GameVertexId);
			w.WriteLine("distance = {0}", Convert.ToDouble(Distance));
			w.WriteLine();
		}
		public void Export(StreamWriter w)
		{
			w.WriteLine("game_vertex_id = {0}", GameVertexId);
			w.WriteLine("distance = {0}", Convert.ToDouble(Distance));
			w.WriteLine();
		}

		/// <summary>
		/// Writes six bytes: the two-byte id, then the four-byte float, in the same order the
		/// binary constructor reads them.
		/// </summary>
		public void Save(BinaryWriter w)
		{
			w.Write(GameVertexId);
			w.Write(Distance);
		}
	}
}
