/*
 * Couples a Vertex with the table offsets and counts stored after its record, which the vertex
 * itself does not keep. GameGraph3 reads all VertexIO objects first and then uses these values to
 * seek to each vertex's edges and points. On save, the static Save writes the record, its offsets
 * and counts, and the blocks themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace StalkerLib.GameGraph3
{
    /// <summary>
    /// Используется для корректной обработки Vertex при чтении и записи
    /// </summary>
    internal class VertexIO
    {
        private Vertex _vertex;

        private byte _edgeCount;
        private uint _edgeOffset;
        private byte _pointCount;
        private uint _pointOffset;


        public VertexIO(BinaryReader r, byte version)
        {
            _vertex = new Vertex(r, version);

            uint mod;
            switch (version)
            {
                case AiVersion.AI_VERSION_8:
                case AiVersion.AI_VERSION_9:
                case AiVersion.AI_VERSION_10:
                    _edgeOffset = r.ReadUInt32();
                    _pointOffset = r.ReadUInt32();
                    _edgeCount = r.ReadByte();
                    _pointCount = r.ReadByte();
                    break;

                case AiVersion.AI_VERSION_3:
                    // Version 3 packs each count into the low byte and the offset into the upper
                    // 24 bits: 0x00012C05 gives 5 entries at offset 300.
                    mod = r.ReadUInt32();
                    _edgeCount = (byte)(mod & 0xff);
                    _edgeOffset = (mod >> 0x08);

                    mod = r.ReadUInt32();
                    _pointCount = (byte)(mod & 0xff);
                    _pointOffset = (mod >> 0x08);
                    break;

                default:
                    throw new Exception($"unknown version ai={version}");
            }
        }

        public Vertex Vertex => _vertex;
        public uint EdgeOffset => _edgeOffset;
        public byte EdgeCount => _edgeCount;
        public uint PointOffset => _pointOffset;
        public byte PointCount => _pointCount;

        public static void Save(BinaryWriter w, List<Vertex> vs,
            Vertex v, ref uint curEdges, ref uint curLevelPoints, uint offset)
        {
            v.Save(w);
            // The running offsets become this vertex's stored offsets; callers save vertices in
            // list order with the same ref variables.
            w.Write(curEdges);
            w.Write(curLevelPoints);
            w.Write((byte)v.Edges.Count);
            w.Write((byte)v.Points.Count);

            // переходим на свое место
            long back = w.BaseStream.Position;
            w.Seek((int)(offset + curEdges), SeekOrigin.Begin);
            // пишем ребра
            foreach (KeyValuePair<Vertex, float> edge in v.Edges)
            {
                // Targets are written by their index in vs, so every target must be in that list;
                // IndexOf's -1 would be cast to 65535.
                w.Write((ushort)vs.IndexOf(edge.Key));
                w.Write(edge.Value);
            }
            // Moved past this vertex's edges, 6 bytes each, so the next vertex's block follows
            // directly.
            curEdges = (uint)w.BaseStream.Position - offset;

            // переходим на свое место
            w.Seek((int)(offset + curLevelPoints), SeekOrigin.Begin);
            // пишем точки
            foreach (LevelPoint point in v.Points)
            {
                point.Save(w);
            }
            curLevelPoints = (uint)w.BaseStream.Position - offset;

            // переходим обратно
            w.BaseStream.Position = back;
        }

    }
}
