/*
 * Loads a binary game graph into levels, vertices, edges and level points, writes it back, dumps
 * it as text, and rebuilds it from such text. Read and Save walk the blocks in the same order:
 * header, levels, vertices, edges, level points. Vertex turns byte offsets into array indices
 * using EdgesStart and LevelPointsStart, both measured from the start of the vertex block. Export
 * splits the graph into one text file per level plus a gg_all.ltx index. Import reads those files
 * back, can add one more level file, and renumbers all records through AddLevels and the shared
 * cursor fields. Save and the exports use the arrays that Read or Import fill.
 */
using System.IO;
using System;
using System.Collections.Generic;

namespace StalkerLib.GameGraph
{
	public class GameGraph
	{
		Header _header;
		Level[] _levels;
		List<Vertex> _vertexes;
		Edge[] _edges;
		LevelPoint[] _points;

		/// <summary>
		/// These are write cursors for AddLevels, each holding the next free slot in its array.
		/// They are kept across the two AddLevels calls in Import, so the new level lands after the
		/// imported ones.
		/// </summary>
		int _levelIndex;
		int _vertexIndex;
		int _edgeIndex;
		int _pointIndex;

		public void Read(string file)
		{
			using BinaryReader r = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read));

			_header = new Header(r);
			
			// Each vertex record is 42 bytes, so edges start right after the vertex block and
			// level points start after the edges, both counted from the vertex block's start. For
			// example, 100 vertices and 300 edges give EdgesStart 4200 and LevelPointsStart 4200 +
			// 300 * 6 = 6000.
			UInt32 EdgesStart = Convert.ToUInt32(_header.VertexCount * 42);
			UInt32 LevelPointsStart = Convert.ToUInt32(EdgesStart + _header.EdgeCount * 6);

			_levels = new Level[_header.LevelCount];
			for (int i = 0; i < _levels.Length; i++)
				_levels[i] = new Level(r);

			_vertexes = new List<Vertex>(_header.VertexCount);
			for (int i = 0; i < _header.VertexCount; i++)
				_vertexes.Add(new Vertex(r, EdgesStart, LevelPointsStart));

			_edges = new Edge[_header.EdgeCount];
			for (int i = 0; i < _edges.Length; i++)
				_edges[i] = new Edge(r);

			_points = new LevelPoint[_header.LevelPointCount];
			for (int i = 0; i < _points.Length; i++)
				_points[i] = new LevelPoint(r);

			// Edges are read after vertices, so a vertex's edge list can only be filled now, as
			// the slice of EdgeCount edges starting at its EdgeIndex. Level point lists are not
			// filled here.
			for (int i = 0; i < _header.VertexCount; i++)
			{
				Vertex v = _vertexes[i];
				v.edges = new List<Edge>(v.EdgeCount);
				for (int j = 0; j < v.EdgeCount; j++)
					v.edges.Add(_edges[j + v.EdgeIndex]);				
			}

			// Any bytes left after the last level point are copied to unknown.bin in the input's
			// directory, so Save can append the same bytes again. If nothing is left, an old copy
			// of that file is deleted.
			long un_length = (r.BaseStream.Length - r.BaseStream.Position);
			string unknown = Path.GetDirectoryName(file) + "\\unknown.bin";
			if (un_length != 0)
			{
				byte[] un = r.ReadBytes((int)un_length);
				using (BinaryWriter w = new BinaryWriter(new FileStream(unknown, FileMode.Create)))
				{
					w.Write(un);
				}
			}
			else
			{
				if (File.Exists(unknown))
					File.Delete(unknown);
			}

			r.Close();
		}


		public void Save(string file)
		{
			using BinaryWriter w = new BinaryWriter(new FileStream(file, FileMode.Create));

			_header.Save(w);

			// Uses the same layout as Read. Vertex.Save turns each EdgeIndex and LevelPointIndex
			// back into offsets, so the indices decide what is written, not the offsets read from
			// disk.
			UInt32 EdgesStart = Convert.ToUInt32(_header.VertexCount * 42);
			UInt32 LevelPointsStart = Convert.ToUInt32(EdgesStart + _header.EdgeCount * 6);

			for (int i = 0; i < _levels.Length; i++)
				_levels[i].Save(w);
			for (int i = 0; i < _vertexes.Count; i++)
				_vertexes[i].Save(w, EdgesStart, LevelPointsStart);
			for (int i = 0; i < _edges.Length; i++)
				_edges[i].Save(w);
			for (int i = 0; i < _points.Length; i++)
				_points[i].Save(w);

			// unknown.bin is looked up next to the output file, not the input, so the trailing
			// bytes are carried over only when both files share a directory.
			string unknown = Path.GetDirectoryName(file) + "\\unknown.bin";
			if (File.Exists(unknown))
			{
				using (BinaryReader r = new BinaryReader(new FileStream(unknown, FileMode.Open, FileAccess.Read)))
				{
					byte[] un = r.ReadBytes((int)r.BaseStream.Length);
					w.Write(un);
				}
			}

			w.Close();
		}

		/// <summary>
		/// Writes the whole graph into one text file, with each record under a section named by its
		/// array position.
		/// </summary>
		public void ExportAsGgtool(string outFile)
		{
			using StreamWriter w = new StreamWriter(new FileStream(outFile, FileMode.Create));

			w.WriteLine("[header]");
			_header.ExportAsGgtool(w);

			for (int i = 0; i < _levels.Length; i++)
			{
				w.WriteLine("[level_{0}]", i);
				_levels[i].ExportAsGgtool(w);
			}
			for (int i = 0; i < _vertexes.Count; i++)
			{
				w.WriteLine("[vertex_{0}]", i);
				_vertexes[i].ExportAsGgtool(w);
			}
				
			for (int i = 0; i < _edges.Length; i++)
			{
				w.WriteLine("[edge_{0}]", i);
				_edges[i].ExportAsGgtool(w);
			}
			for (int i = 0; i < _points.Length; i++)
			{
				w.WriteLine("[level_point_{0}]", i);
				_points[i].ExportAsGgtool(w);
			}
			w.Close();
		}

		/// <summary>
		/// dir is joined to the file names without a separator, so it must already end with one.
		/// Backslashes in level names become underscores in file names, and Import reads these
		/// names back from the [levels] list.
		/// </summary>
		public void Export(string dir)
		{
			using (StreamWriter w = new StreamWriter(new FileStream(dir + "gg_all.ltx", FileMode.Create)))
			{
				w.WriteLine("[header]");
				_header.Export(w);
				w.WriteLine("[levels]");
				for (int i = 0; i < _levels.Length; i++)
					w.WriteLine("{0}", "gg_" + _levels[i].Name.Replace('\\', '_') + ".ltx");
				w.Close();
			}

			// Each level file holds the level header and then every vertex whose LevelId matches,
			// each followed by its own edges and level points. Section numbers keep the global
			// indices so Import can key the records back. The whole vertex list is scanned once
			// per level.
			for (int l = 0; l < _levels.Length; l++)
			{
				string name = _levels[l].Name.Replace('\\', '_');
				using StreamWriter w = new StreamWriter(new FileStream(dir+"gg_"+name+".ltx", FileMode.Create));
				_levels[l].Export(w);
				for (int i = 0; i < _vertexes.Count; i++)
				{
					if (_vertexes[i].LevelId == _levels[l].Id)
					{
						w.WriteLine("[vertex_{0}]", i);
						_vertexes[i].Export(w);
						
						for (int j = _vertexes[i].EdgeIndex; j < _vertexes[i].EdgeIndex + _vertexes[i].EdgeCount; j++)
						{
							w.WriteLine("[edge_{0}]", j);
							_edges[j].Export(w);
						}
						for (int j = _vertexes[i].LevelPointIndex; j < _vertexes[i].LevelPointIndex + _vertexes[i].LevelPointCount; j++)
						{
							w.WriteLine("[level_point_{0}]", j);
							_points[j].Export(w);
						}
					}
				}
				w.Close();
			}
		}

		/// <summary>
		/// Reads the header and the list of level files from gg_all.ltx, then loads those files
		/// keyed by their old global indices. If newlevel is given, it is loaded into separate
		/// maps. The arrays are then rebuilt in AddLevels order, edge targets are rewritten to the
		/// new vertex indices, and the header counts are set last from the rebuilt arrays.
		/// </summary>
		public void Import(string dir, string newlevel)
		{
			Console.Write("source files reading");
			using StreamReader r = new StreamReader(new FileStream(dir + "gg_all.ltx", FileMode.Open, FileAccess.Read));
			List<string> files = new List<string>();
			while (true)
			{
				string l = r.ReadLine();
				if (l == "[header]")
					_header = new Header(r);
				else if (l == "[levels]")
				{
					// The level list ends at a blank line, at end of file, or at the next section
					// line.
					while (true)
					{
						l = r.ReadLine();
						if ((l != null) && (l != "") && (l[0] != '['))
							files.Add(l);
						else
							break;
					}
				}
				if (l == null)
					break;
			}
			r.Close();
			Console.Write(".");
			Dictionary<byte, Level> levels = new Dictionary<byte, Level>();
			Dictionary<int, Vertex> vertexes = new Dictionary<int, Vertex>();
			Dictionary<int, Edge> edges = new Dictionary<int, Edge>();
			Dictionary<int, LevelPoint> points = new Dictionary<int, LevelPoint>();
			for (int i = 0; i < files.Count; i++)
			{
				ImportLevel(dir + files[i], levels, vertexes, edges, points);
				Console.Write(".");
			}
			Console.WriteLine("complete");

			Dictionary<byte, Level> levels01 = new Dictionary<byte, Level>();
			Dictionary<int, Vertex> vertexes01 = new Dictionary<int, Vertex>();
			Dictionary<int, Edge> edges01 = new Dictionary<int, Edge>();
			Dictionary<int, LevelPoint> points01 = new Dictionary<int, LevelPoint>();

			if (newlevel != null)
				ImportLevel(newlevel, levels01, vertexes01, edges01, points01);

			// Array sizes are the number of distinct keys collected; a duplicate key would already
			// have thrown in ImportLevel.
			_levels = new Level[levels.Count + levels01.Count];
			
			_vertexes = new List<Vertex>(vertexes.Count + vertexes01.Count);
			_edges = new Edge[edges.Count + edges01.Count];
			_points = new LevelPoint[points.Count + points01.Count];

			// The cursors restart at zero because the arrays were just reallocated. _vertexes is a
			// fresh empty list, so its Count stays equal to _vertexIndex inside AddLevels.
			_levelIndex = 0;
			_vertexIndex = 0;
			_edgeIndex = 0;
			_pointIndex = 0;

			AddLevels(levels, vertexes, edges, points);
			// An imported edge whose GameVertexId matches an old vertex index in the maps gets
			// that vertex's new index; other targets are left unchanged.
			for (int i = 0; i < _edgeIndex; i++)
			{
				if (vertexes.ContainsKey(_edges[i].GameVertexId))
					_edges[i].GameVertexId = Convert.ToUInt16(vertexes[_edges[i].GameVertexId].NewIndex);
			}

			// The new level's edges are looked up only in its own map, so they must point at
			// vertices from the same file; a missing key throws KeyNotFoundException.
			int iOld = _edgeIndex;
			AddLevels(levels01, vertexes01, edges01, points01);
			for (int i = iOld; i < _edgeIndex; i++)
				_edges[i].GameVertexId = Convert.ToUInt16(vertexes01[_edges[i].GameVertexId].NewIndex);

			// Convert.ToUInt16 and Convert.ToByte throw OverflowException above 65535 vertices or
			// 255 levels.
			_header.VertexCount = Convert.ToUInt16(_vertexes.Count);
			_header.LevelCount = Convert.ToByte(_levels.Length);
			_header.LevelPointCount = Convert.ToUInt32(_points.Length);
			_header.EdgeCount =  Convert.ToUInt32(_edges.Length);			
		}

		/// <summary>
		/// A [header] section starts a level, each [vertex_N] joins the latest level, and [edge_N]
		/// and [level_point_N] sections join the latest vertex. N becomes the dictionary key; for
		/// example, "[vertex_12]" has length 11, so Substring(8, 2) gives "12". A duplicate key in
		/// any map throws ArgumentException.
		/// </summary>
		private void ImportLevel(string file, Dictionary<byte, Level> levels, Dictionary<int, Vertex> vertexes, Dictionary<int, Edge> edges, Dictionary<int, LevelPoint> points)
		{
			using StreamReader r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read));
			
			// An edge or level point read before any vertex looks up key -1 and throws
			// KeyNotFoundException. A vertex read before any header is added to level 255, which
			// must already be in the map.
			int iVertex = -1;
			byte lId = 255;
			while (true)
			{
				string l = r.ReadLine();
				if (l == null)
					break;
				if (l == "[header]")
				{
					Level level = new Level(r);
					level.vertexes = new List<Vertex>();
					lId = level.Id;
					levels.Add(lId, level);
				}
				else if (l.StartsWith("[vertex_"))
				{
					iVertex = Convert.ToInt32(l.Substring(8, l.Length - 9));
					Vertex v = new Vertex(r);
					v.edges = new List<Edge>();
					v.points = new List<LevelPoint>();					
					vertexes.Add(iVertex, v);
					levels[lId].vertexes.Add(v);
				}
				else if (l.StartsWith("[edge_"))
				{
					Edge e = new Edge(r);
					edges.Add(Convert.ToInt32(l.Substring(6, l.Length - 7)), e);
					vertexes[iVertex].edges.Add(e);
				}
				else if (l.StartsWith("[level_point_"))
				{
					LevelPoint lp = new LevelPoint(r);
					points.Add(Convert.ToInt32(l.Substring(13, l.Length - 14)), lp);
					vertexes[iVertex].points.Add(lp);
				}
			}			
			r.Close();
		}

		/// <summary>
		/// Appends each level, then its vertices in file order, laying each vertex's edges and
		/// level points out in one block at the current cursors. It overwrites the vertex's index
		/// and count fields and sets NewIndex on each record. For example, a vertex with 3 edges
		/// when _edgeIndex is 10 gets EdgeIndex 10 and EdgeCount 3, and the cursor moves to 13.
		/// </summary>
		private void AddLevels(Dictionary<byte, Level> levels, Dictionary<int, Vertex> vertexes, Dictionary<int, Edge> edges, Dictionary<int, LevelPoint> points)
		{
			foreach (KeyValuePair<byte, Level> levelkv in levels)
			{
				_levels[_levelIndex] = levelkv.Value;
				levelkv.Value.NewIndex = _levelIndex;
				_levelIndex++;

				foreach (Vertex v in levelkv.Value.vertexes)
				{
					_vertexes.Add(v);
					v.NewIndex = _vertexIndex;
					_vertexes[_vertexIndex].EdgeIndex = _edgeIndex;

					foreach (Edge e in v.edges)
					{
						_edges[_edgeIndex] = e;
						e.NewIndex = _edgeIndex;
						_edgeIndex++;
					}

					// Convert.ToByte throws OverflowException if a vertex has more than 255 edges,
					// and the same holds for level points below.
					_vertexes[_vertexIndex].EdgeCount = Convert.ToByte(_edgeIndex - _vertexes[_vertexIndex].EdgeIndex);
					_vertexes[_vertexIndex].LevelPointIndex = _pointIndex;

					foreach (LevelPoint p in v.points)
					{
						_points[_pointIndex] = p;
						p.NewIndex = _pointIndex;
						_pointIndex++;
					}

					_vertexes[_vertexIndex].LevelPointCount = Convert.ToByte(_pointIndex - _vertexes[_vertexIndex].LevelPointIndex);

					_vertexIndex++;
				}
			}
		}		

		/// <summary>
		/// Returns a new enumerator over the vertex list rather than an enumerable, so callers step
		/// through it with MoveNext.
		/// </summary>
		public IEnumerator<Vertex> Vertexes
		{
			get
			{
				return _vertexes.GetEnumerator();
			}
		}

		public Vertex Vertex(int i)
		{
			return _vertexes[i];
		}
	}
}
