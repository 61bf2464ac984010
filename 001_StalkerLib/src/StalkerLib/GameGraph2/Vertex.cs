/*
 * Holds one game-graph vertex together with its outgoing edges and level points. The constructor
 * reads the vertex record, jumps to its edge and point blocks by the stored offsets, then returns
 * the stream to just after the record so the caller's loop can read the next one. Save mirrors
 * this: it writes the record with the current running offsets, writes its blocks there, and
 * advances the offsets for the next vertex.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace StalkerLib.GameGraph2
{
    public class Vertex
    {
        public Point LevelPoint;
        public Point GamePoint;
        public byte LevelId;
        public uint LevelVertexId;
        public uint Type;

        /// <summary>
        /// Keyed by target vertex id, so a vertex has at most one edge to each target; a repeated
        /// target in the file keeps the last one read.
        /// </summary>
        private Dictionary<ushort, Edge> edges;
        private LevelPoint[] points;

        public Vertex(BinaryReader r, long offset)
        {
            LevelPoint = new Point(r);
            GamePoint = new Point(r);
            LevelId = r.ReadByte();
            // The level vertex id is a 3-byte little-endian value read low byte first: bytes 0x10,
            // 0x27, 0x00 give 10000.
            LevelVertexId = Convert.ToUInt32(r.ReadByte()
                + (r.ReadByte() << 8)
                + (r.ReadByte() << 16));
            Type = r.ReadUInt32();
            uint edgeOffset = r.ReadUInt32();
            uint pointOffset = r.ReadUInt32();
            byte edgeCount = r.ReadByte();
            byte pointCount = r.ReadByte();

            long back = r.BaseStream.Position;
            // читаем ребра
            r.BaseStream.Position = offset + edgeOffset;
            edges = new Dictionary<ushort, Edge>(edgeCount);
            for (int i = 0; i < edgeCount; i++)
            {
                var edge = new Edge(r);
                edges[edge.GameVertexId] = edge;
            }

            // читаем точки
            r.BaseStream.Position = offset + pointOffset;
            points = new LevelPoint[pointCount];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new LevelPoint(r);
            }
            // восстанавливаем позицию
            r.BaseStream.Position = back;
        }

        public void Save(BinaryWriter w, ref uint curEdges, ref uint curLevelPoints, uint offset)
        {
            w.Write(LevelPoint.X);
            w.Write(LevelPoint.Y);
            w.Write(LevelPoint.Z);
            w.Write(GamePoint.X);
            w.Write(GamePoint.Y);
            w.Write(GamePoint.Z);
            w.Write(LevelId);

            // Only the low 24 bits of LevelVertexId are written, matching the 3-byte field read by
            // the constructor.
            byte b = Convert.ToByte(LevelVertexId % 0x100);
            w.Write(b);
            b = Convert.ToByte((LevelVertexId >> (0x08)) % 0x100);
            w.Write(b);
            b = Convert.ToByte((LevelVertexId >> (0x10)) % 0x100);
            w.Write(b);
            w.Write(Type);
            // The running offsets become this vertex's stored offsets, so vertices must be saved
            // in index order with the same ref variables.
            w.Write(curEdges);
            w.Write(curLevelPoints);
            w.Write((byte)edges.Count);
            w.Write((byte)points.Length);

            // переходим на свое место
            long back = w.BaseStream.Position;
            w.Seek((int)(offset + curEdges), SeekOrigin.Begin);
            // пишем ребра
            foreach (KeyValuePair<ushort, Edge> edge in edges)
            {
                edge.Value.Save(w);
            }
            // Advanced past this vertex's edges so the next vertex writes its edges right after
            // them.
            curEdges = (uint)w.BaseStream.Position - offset;

            // переходим на свое место
            w.Seek((int)(offset + curLevelPoints), SeekOrigin.Begin);
            // пишем точки
            foreach (LevelPoint point in points)
            {
                point.Save(w);
            }
            curLevelPoints = (uint)w.BaseStream.Position - offset;

            // переходим обратно
            w.BaseStream.Position = back;
        }

        public byte EdgeCount => (byte)edges.Count;
        public byte LevelPointCount => (byte)points.Length;

        internal void AddEdge(ushort destVertexId, float distance)
        {
            edges[destVertexId] = new Edge(destVertexId, distance);
        }

        internal void RemoveEdge(ushort destVertexId)
        {
            edges.Remove(destVertexId);
        }

    }
}
