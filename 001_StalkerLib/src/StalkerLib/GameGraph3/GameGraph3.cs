/*
 * Reads a game graph of version 3, 8, 9 or 10 and turns stored edge indices into direct Vertex
 * references. It also supports merging a level from another graph, moving a level, text export and
 * saving. Reading takes the header, the levels and all vertex records first, then seeks to each
 * vertex's edge and point blocks. Cross tables come from the graph file for versions 9 and 10,
 * otherwise from level.gct files in a levels folder beside it. Saving always writes the layout of
 * versions 8 to 10.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StalkerLib.LevelAi;

namespace StalkerLib.GameGraph3
{
    public class GameGraph3
    {
        private Header _header;
        public List<Level> Levels;
        private List<Vertex> _vertexes;
        private byte[] _unknown;

        private List<CrossTable> _crossTables;

        public GameGraph3(string file)
        {
            using (var r = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read)))
            {
                _header = new Header(r);

                // Чтение уровней
                Levels = new List<Level>(_header.LevelCount);
                for (int i = 0; i < _header.LevelCount; i++)
                {
                    Levels.Add(new Level(r, _header.Version));
                }

                // Чтение вершин
                long offset = r.BaseStream.Position;
                // All vertex records are read before any edges, since an edge names its target by
                // index and the target Vertex must already exist.
                var vios = new VertexIO[_header.VertexCount];
                _vertexes = new List<Vertex>(_header.VertexCount);
                for (int i = 0; i < _header.VertexCount; i++)
                {
                    vios[i] = new VertexIO(r, _header.Version);
                    _vertexes.Add(vios[i].Vertex);
                }

                // Чтение ребер
                for (int index = 0; index < vios.Length; index++)
                {
                    VertexIO vio = vios[index];
                    r.BaseStream.Position = offset + vio.EdgeOffset;
                    for (int i = 0; i < vio.EdgeCount; i++)
                    {
                        uint v;
                        float dist;
                        // Version 3 stores the target index in 4 bytes, versions 8 to 10 in a
                        // ushort; both are followed by a float distance.
                        switch (_header.Version)
                        {
                            case AiVersion.AI_VERSION_8:
                            case AiVersion.AI_VERSION_9:
                            case AiVersion.AI_VERSION_10:
                                v = r.ReadUInt16();
                                dist = r.ReadSingle();
                                break;
                            case AiVersion.AI_VERSION_3:
                                v = r.ReadUInt32();
                                dist = r.ReadSingle();
                                break;
                            default:
                                throw new Exception($"unknown version ai={_header.Version}");
                        }

                        // Each edge is stored one way only, as it appears in the file; a repeated
                        // target overwrites the earlier distance.
                        vio.Vertex.AddEdge(vios[v].Vertex, dist);
                    }
                }

                // Чтение точек уровня
                for (int index = 0; index < vios.Length; index++)
                {
                    var vio = vios[index];
                    r.BaseStream.Position = offset + vio.PointOffset;
                    for (int i = 0; i < vio.PointCount; i++)
                    {
                        vio.Vertex.AddPoint(new LevelPoint(r));
                    }
                }

                // Versions 9 and 10 carry one cross table per level, read in level order from
                // where the last vertex's level points ended.
                if (_header.Version == AiVersion.AI_VERSION_9
                    || _header.Version == AiVersion.AI_VERSION_10)
                {
                    _crossTables = new List<CrossTable>();
                    for (int i = 0; i < _header.LevelCount; i++)
                    {
                        var ct = new CrossTable();
                        ct.ReadV9(r);
                        _crossTables.Add(ct);
                    }
                }
                else
                {
                    _crossTables = new List<CrossTable>();
                    // Other versions look for levels\<name>\level.gct beside the graph file; a
                    // null is added when it is absent, so _crossTables[i] always belongs to
                    // Levels[i].
                    string levelsDir = Path.GetDirectoryName(file) + "\\levels\\";
                    for (int i = 0; i < _header.LevelCount; i++)
                    {
                        string fn = levelsDir + Levels[i].Name + "\\level.gct";
                        // IsInsideFolder rejects a level name whose resolved path leaves the
                        // levels folder.
                        if (File.Exists(fn) && IsInsideFolder(levelsDir, fn))
                        {
                            var ct = new CrossTable();
                            ct.Read(fn);
                            _crossTables.Add(ct);
                        }
                        else
                        {
                            _crossTables.Add(null);
                        }

                    }
                    for (int i = 0; i < _header.LevelCount; i++)
                    {
                        // A level.ai older than version 10 is written again through WriteAsV10 as
                        // level.ai10, so the constructor creates files as a side effect.
                        string fn = levelsDir + Levels[i].Name + "\\level.ai";
                        if (File.Exists(fn) && IsInsideFolder(levelsDir, fn))
                        {
                            var ai = new LevelAi.LevelAi();
                            ai.Read(fn);
                            if (ai._header.Version < AiVersion.AI_VERSION_10)
                                ai.WriteAsV10(fn + "10");
                        }
                    }
                }

                // если что осталось - сливаем в неизвестное поле
                long c = r.BaseStream.Length - r.BaseStream.Position;
                // Whatever follows the last read position, which comes after the cross tables for
                // versions 9 and 10, is kept and appended on save.
                if (c != 0)
                {
                    r.BaseStream.Position = r.BaseStream.Length - c;
                    _unknown = r.ReadBytes((int)c);
                }
                else
                    _unknown = null;
            }
        }

        /// <summary>
        /// The trailing separator keeps a sibling folder such as levels2 from passing as inside
        /// levels; the prefix comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public void Save(string file)
        {
            using (var w = new BinaryWriter(new FileStream(file, FileMode.Create)))
            {
                // Header counts are recomputed because Merge can add levels and vertices and
                // AddEdge can add edges.
                _header.LevelCount = (byte)Levels.Count;
                _header.VertexCount = (ushort)_vertexes.Count;
                _header.LevelPointCount = CalcLevelPointCount();
                _header.EdgeCount = CalcEdgeCount();
                _header.Save(w);

                for (int i = 0; i < Levels.Count; i++)
                {
                    Levels[i].Save(w);
                }

                uint offset = (uint)w.BaseStream.Position;
                // Uses the 42-byte vertex and 6-byte edge sizes of the version 8 layout, which
                // Save always writes.
                uint edgeOffset = Convert.ToUInt32(_header.VertexCount * 42);
                uint levelPointOffset = Convert.ToUInt32(edgeOffset + _header.EdgeCount * 6);

                for (int i = 0; i < _vertexes.Count; i++)
                {
                    // Each call writes one record and its blocks and advances both offsets; a
                    // vertex's position in _vertexes becomes its saved index.
                    VertexIO.Save(w, _vertexes, _vertexes[i],
                        ref edgeOffset, ref levelPointOffset, offset);
                }

                w.BaseStream.Position = offset + levelPointOffset;

                // For versions 3 and 8 the cross tables, read from separate files, are not written
                // into this file.
                if (_header.Version == AiVersion.AI_VERSION_9
                    || _header.Version == AiVersion.AI_VERSION_10)
                {
                    for (int i = 0; i < _crossTables.Count; i++)
                    {
                        // A null entry, such as the one Merge leaves, is rebuilt from the Nodes of
                        // that level's vertices.
                        if (_crossTables[i] == null)
                            GenerateCrossTable(i);
                    }

                    foreach (CrossTable ct in _crossTables)
                    {
                        ct.WriteV9(w);
                    }
                }

                if (_unknown != null)
                    w.Write(_unknown);
            }
        }

        /// <summary>
        /// Builds level i's cross table from its vertices' Nodes: each node's Index is a slot
        /// holding the vertex's position in _vertexes and the node's distance. With node indices 0,
        /// 3 and 5, EdgeCount is 6 and slots 1, 2 and 4 stay null; if two vertices claim a slot,
        /// the later one in _vertexes wins.
        /// </summary>
        private void GenerateCrossTable(int i)
        {
            var ct = new CrossTable();
            ct._header = new StalkerLib.Header();
            ct._header.Version = _header.Version;
            ct._header.LevelGuid = Levels[i].LevelGuid;
            ct._header.GameGuid = _header.GraphGuid;
            Level level = Levels[i];
            List<Vertex> verts = _vertexes.FindAll(it => it.LevelId == level.Id);
            int maxI = 0;
            foreach (Vertex v in verts)
            {
                foreach (Node n in v.Nodes)
                {
                    if (maxI < n.Index)
                        maxI = n.Index;
                }
            }
            ct._header.EdgeCount = (uint)(maxI + 1);
            ct._header.VertexCount = (uint)verts.Count;

            ct.Edges = new Edge[ct._header.EdgeCount];
            foreach (Vertex v in verts)
            {
                foreach (Node n in v.Nodes)
                {
                    ct.Edges[n.Index] = new Edge((ushort)_vertexes.IndexOf(v), n.Distance);
                }
            }
            _crossTables[i] = ct;
        }

        /// <summary>
        /// Adds a two-way edge whose distance comes from the two game points via DistanceTo,
        /// replacing any existing edge between the pair.
        /// </summary>
        public void AddEdge(ushort VertexId1, ushort VertexId2)
        {
            var v1 = _vertexes[VertexId1];
            var v2 = _vertexes[VertexId2];
            float distance = v1.GamePoint.DistanceTo(v2.GamePoint);
            v1.AddEdge(v2, distance);
            v2.AddEdge(v1, distance);
        }


        public uint CalcEdgeCount()
        {
            uint result = 0;
            
            foreach (var v in _vertexes)
            {
                result += (uint)v.Edges.Count;
            }

            return result;
        }

        public uint CalcLevelPointCount()
        {
            uint result = 0;
            
            foreach (var v in _vertexes)
            {
                result += (uint)v.Points.Count;
            }

            return result;
        }

        public System.Collections.Generic.IEnumerator<Vertex> Vertexes => _vertexes.GetEnumerator();

        /// <summary>
        /// Moves one level of src into this graph. The Level and Vertex objects are taken from src,
        /// not copied, so src also sees the new id and the dropped edges.
        /// </summary>
        public void Merge(GameGraph3 src, string levelName)
        {
            var level = src.Levels.Find(it => it.Name == levelName);
            var verts = src._vertexes.FindAll(it => it.LevelId == level.Id);
            for (int i = 0; i < verts.Count; i++)
            {
                var removeList = new List<Vertex>();
                // Edges to other levels are dropped because their targets are not in this graph,
                // and Save writes each target by its index here.
                foreach (var edge in verts[i].Edges)
                {
                    if (edge.Key.LevelId != level.Id)
                    {
                        removeList.Add(edge.Key);
                    }
                }

                foreach (var edge in removeList)
                {
                    verts[i].Edges.Remove(edge);
                }
            }

            // src's cross table refers to vertices by their index in src; turning it into Nodes
            // lets GenerateCrossTable rebuild it later with the indices the vertices get here.
            src.AdaptCrossTable(levelName);
            // The new id is one above the highest id here: with ids 0 to 4 the merged level
            // becomes 5 with section name level5.
            byte id = 0;
            foreach (Level l in Levels)
            {
                if (l.Id > id)
                    id = l.Id;
            }
            id++;
            level.Id = id;
            level.SectionName = "level" + level.Id;
            for (int i = 0; i < verts.Count; i++)
                verts[i].LevelId = id;
            Levels.Add(level);
            _vertexes.AddRange(verts);
            // A null cross table marks this level for rebuilding on Save or Export.
            _crossTables.Add(null);
        }

        /// <summary>
        /// Gives vertex link.Unk1 a Node for cross-table slot i with that slot's distance, creating
        /// the list when needed; nodes are appended, so running it twice for a level adds them
        /// twice.
        /// </summary>
        private void AdaptCrossTable(string levelName)
        {
            int index = -1;
            for (int i = 0; i < Levels.Count; i++)
            {
                if (Levels[i].Name == levelName)
                {
                    index = i;
                    break;
                }
            }
            for (int i = 0; i < _crossTables[index].Edges.Length; i++)
            {
                var link = _crossTables[index].Edges[i];
                var nodes = _vertexes[link.Unk1].Nodes;
                if (nodes == null)
                {
                    _vertexes[link.Unk1].Nodes = new List<Node>();
                    nodes = _vertexes[link.Unk1].Nodes;
                }

                nodes.Add(new Node(i, link.Distance));
            }
        }

        /// <summary>
        /// Writes gg_all.ltx with the header and a list of level files, then one
        /// gg_&lt;name&gt;.ltx per level with the level header and its vertices, plus a
        /// gg_&lt;name&gt;.gct cross table when one exists or can be built.
        /// </summary>
        public void Export(string dir)
        {
            using (StreamWriter w = new StreamWriter(new FileStream(dir + "\\gg_all.ltx", FileMode.Create)))
            {
                w.WriteLine("[header]");
                _header.Export(w);
                w.WriteLine("[levels]");
                for (int i = 0; i < Levels.Count; i++)
                    w.WriteLine("{0}", "gg_" + Levels[i].Name + ".ltx");
                w.Close();
            }
            for (int i = 0; i < Levels.Count; i++)
            {
                // Slashes in the level name become underscores so the file lands directly in dir.
                string fn = Levels[i].Name.Replace('\\', '_').Replace('/', '_');
                using StreamWriter w = new StreamWriter(new FileStream(dir + "\\gg_" + fn + ".ltx", FileMode.Create));
                Levels[i].Export(w);
                // выводим все вершины
                for (int j = 0; j < _vertexes.Count; j++)
                {
                    if (_vertexes[j].LevelId == Levels[i].Id)
                    {
                        w.WriteLine("[vertex_{0}]", j);
                        _vertexes[j].Export(w);
                    }
                }
                w.Close();

                // A missing table is generated only if some vertex of the level has Nodes;
                // generating it also stores it in _crossTables.
                if (_crossTables[i] == null && _vertexes.Exists(it => it.LevelId == Levels[i].Id && it.Nodes != null))
                    GenerateCrossTable(i);
                if (_crossTables[i] != null)
                {
                    using (BinaryWriter bw = new BinaryWriter(new FileStream(dir + "\\gg_" + fn + ".gct", FileMode.Create)))
                    {
                        _crossTables[i].WriteV9(bw);
                    }
                }
            }
        }

        /// <summary>
        /// Moves a level by shifting its vertices' game points by the change in offset; level
        /// points stay as they are. From (100,0,0) to (150,0,0), a game point (120,5,0) becomes
        /// (170,5,0).
        /// </summary>
        public void SetLevelOfset(string lvlName, Point newOffset)
        {
            var level = Levels.Find(it => it.Name == lvlName);
            if (level == null)
                throw new Exception("Урровень не найден");
            FVector dif = newOffset - level.Offset;
            var verts = _vertexes.FindAll(it => it.LevelId == level.Id);
            for (int i = 0; i < verts.Count; i++)
            {
                verts[i].GamePoint += dif;
            }
            level.Offset = newOffset;
        }
    }
}
