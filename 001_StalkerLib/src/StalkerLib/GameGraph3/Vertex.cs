/*
 * Holds a game vertex whose edges point directly at other Vertex objects instead of holding
 * indices. The constructor reads only the leading fields of the record. VertexIO reads the table
 * offsets and counts that follow, and the edges and points are filled in afterwards through
 * AddEdge and AddPoint. Save likewise writes only the leading fields and leaves the rest to
 * VertexIO.Save.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;

namespace StalkerLib.GameGraph3
{
    public class Vertex
    {
        public Point LevelPoint;
        public Point GamePoint;
        public byte LevelId;
        public uint LevelVertexId;
        public uint Type;

        /// <summary>
        /// Keyed by target vertex with the distance as value, so each target appears at most once
        /// and a repeated edge replaces the earlier distance.
        /// </summary>
        private Dictionary<Vertex, float> edges;
        private List<LevelPoint> points;

        /// <summary>
        /// Используется для объединения двух графов и нод
        /// </summary>
        public List<Node> Nodes;

        public Vertex(BinaryReader r, byte version)
        {
            // Versions 3 and 8 to 10 share this leading layout, with the level vertex id as 3
            // little-endian bytes read low first: 0x10, 0x27, 0x00 give 10000.
            switch (version)
            {
                case AiVersion.AI_VERSION_8:
                case AiVersion.AI_VERSION_9:
                case AiVersion.AI_VERSION_10:
                    LevelPoint = new Point(r);
                    GamePoint = new Point(r);
                    LevelId = r.ReadByte();
                    LevelVertexId = Convert.ToUInt32(r.ReadByte()
                                  + (r.ReadByte() << 8)
                                  + (r.ReadByte() << 16));
                    Type = r.ReadUInt32();
                    break;

                case AiVersion.AI_VERSION_3:
                    LevelPoint = new Point(r);
                    GamePoint = new Point(r);
                    LevelId = r.ReadByte();
                    LevelVertexId = Convert.ToUInt32(r.ReadByte()
                                  + (r.ReadByte() << 8)
                                  + (r.ReadByte() << 16));
                    Type = r.ReadUInt32();
                    break;

                default:
                    throw new Exception($"unknown version ai={version}");
            }

            points = new List<LevelPoint>();
            edges = new Dictionary<Vertex, float>();
        }

        public void Save(BinaryWriter w)
        {
            w.Write(LevelPoint.X);
            w.Write(LevelPoint.Y);
            w.Write(LevelPoint.Z);
            w.Write(GamePoint.X);
            w.Write(GamePoint.Y);
            w.Write(GamePoint.Z);
            w.Write(LevelId);

            // Only the low 24 bits are written, the inverse of the 3-byte read.
            byte b = Convert.ToByte(LevelVertexId % 0x100);
            w.Write(b);
            b = Convert.ToByte((LevelVertexId >> (0x08)) % 0x100);
            w.Write(b);
            b = Convert.ToByte((LevelVertexId >> (0x10)) % 0x100);
            w.Write(b);
            w.Write(Type);
        }

        /// <summary>
        /// GameGraph3 counts and removes edges through this live dictionary, not a copy.
        /// </summary>
        public Dictionary<Vertex, float> Edges => edges;
        public List<LevelPoint> Points => points;

        internal void AddEdge(Vertex dest, float distance)
        {
            edges[dest] = distance;
        }

        internal void AddPoint(LevelPoint point)
        {
            points.Add(point);
        }

        internal void Export(StreamWriter w)
        {
            w.WriteLine(string.Format(CultureInfo.InvariantCulture, "level_point = {0},{1},{2}", Convert.ToDouble(LevelPoint.X), Convert.ToDouble(LevelPoint.Y), Convert.ToDouble(LevelPoint.Z)));
            w.WriteLine(string.Format(CultureInfo.InvariantCulture, "game_point = {0},{1},{2}", Convert.ToDouble(GamePoint.X), Convert.ToDouble(GamePoint.Y), Convert.ToDouble(GamePoint.Z)));
            w.WriteLine("level_id = {0}", LevelId);
            w.WriteLine("level_vertex_id = {0}", LevelVertexId);
            // The type is printed as its four bytes, lowest first: 0x04030201 gives 1,2,3,4.
            w.WriteLine("vertex_type = {0},{1},{2},{3}", Type % 256, (Type >> 8) % 256, (Type >> 16) % 256, (Type >> 24) % 256);
            w.WriteLine();
        }
    }

    /// <summary>
    /// A cross-table slot index and its distance, attached to a vertex by AdaptCrossTable and
    /// turned back into a cross table by GenerateCrossTable.
    /// </summary>
    public class Node
    {
        public int Index;
        public float Distance;

        public Node(int index, float distance)
        {
            Index = index;
            Distance = distance;
        }
    }
}
