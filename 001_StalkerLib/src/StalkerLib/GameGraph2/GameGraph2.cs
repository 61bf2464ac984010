/*
 * Loads a game-graph file, lets callers add or remove two-way edges, and writes the graph back.
 * After the header and the level records comes a table of 42-byte vertex records. Edge and
 * level-point tables follow, and each vertex reaches its entries by offsets counted from the start
 * of the vertex table. Bytes past those tables are kept and appended on save.
 */
using System.IO;

namespace StalkerLib.GameGraph2
{
    public class GameGraph2
    {
        private Header _header;
        private Level[] _levels;
        private System.Collections.Generic.List<Vertex> _vertexes;
        private byte[] _unknown;

        public GameGraph2(string file)
        {
            using var r = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read));
            _header = new Header(r);

            _levels = new Level[_header.LevelCount];
            for (int i = 0; i < _levels.Length; i++)
            {
                _levels[i] = new Level(r);
            }

            // Start of the vertex table; all stored edge and point offsets are relative to it.
            long offset = r.BaseStream.Position;
            _vertexes = new System.Collections.Generic.List<Vertex>(_header.VertexCount);
            for (int i = 0; i < _header.VertexCount; i++)
            {
                _vertexes.Add(new Vertex(r, offset));
            }

            // если что осталось - сливаем в неизвестное поле
            long c = r.BaseStream.Length - _header.VertexCount * 42
                - _header.EdgeCount * 6 - _header.LevelPointCount * 20 - offset;
            // With length 1000, tables starting at 100, 10 vertices (420), 20 edges (120) and 5
            // points (100), c is 260 trailing bytes read from position 740.
            r.BaseStream.Position = r.BaseStream.Length - c;
            if (c != 0)
                _unknown = r.ReadBytes((int)c);
            r.Close();
        }

        public void Save(string file)
        {
            using var w = new BinaryWriter(new FileStream(file, FileMode.Create));
            // Recomputed because edge edits change them and the point table's position follows
            // from the edge count.
            _header.LevelPointCount = CalcLevelPointCount();
            _header.EdgeCount = CalcEdgeCount();
            _header.Save(w);
            
            for (int i = 0; i < _levels.Length; i++)
            {
                _levels[i].Save(w);
            }

            uint offset = (uint)w.BaseStream.Position;
            uint edgeOffset = System.Convert.ToUInt32(_header.VertexCount * 42);
            uint levelPointOffset = System.Convert.ToUInt32(edgeOffset + _header.EdgeCount * 6);

            for (int i = 0; i < _vertexes.Count; i++)
            {
                _vertexes[i].Save(w, ref edgeOffset, ref levelPointOffset, offset);
            }

            // levelPointOffset now marks the end of the point table, where the trailing bytes go.
            w.BaseStream.Position = offset + levelPointOffset;
            if (_unknown != null)
                w.Write(_unknown);
                
            w.Close();
        }

        public void AddEdge(ushort VertexId1, ushort VertexId2, float dist)
        {
            var v1 = _vertexes[VertexId1];
            var v2 = _vertexes[VertexId2];
            // Zero means derive the distance from the game points; both vertices get the edge,
            // replacing any earlier one between them.
            if (dist == 0)
                dist = v1.GamePoint.DistanceTo(v2.GamePoint);
            v1.AddEdge(VertexId2, (float)dist);
            v2.AddEdge(VertexId1, (float)dist);
        }

        public void RemoveEdge(ushort VertexId1, ushort VertexId2)
        {
            var v1 = _vertexes[VertexId1];
            var v2 = _vertexes[VertexId2];
            v1.RemoveEdge(VertexId2);
            v2.RemoveEdge(VertexId1);
        }

        /// <summary>
        /// Each two-way edge counts twice, once in each endpoint's dictionary.
        /// </summary>
        public uint CalcEdgeCount()
        {
            uint result = 0;
            foreach (var v in _vertexes)
            {
                result += v.EdgeCount;
            }

            return result;
        }

        public uint CalcLevelPointCount()
        {
            uint result = 0;
            foreach (var v in _vertexes)
            {
                result += v.LevelPointCount;
            }
            return result;
        }
    }
}
