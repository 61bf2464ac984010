/*
 * One directed game-graph edge: a target vertex index and a distance, read and written as a ushort
 * followed by a float, six bytes in all.
 */
using System.IO;

namespace StalkerLib.GameGraph2
{
    public class Edge
    {
        public ushort GameVertexId;
        public float Distance;

        public Edge(BinaryReader r)
        {
            GameVertexId = r.ReadUInt16();
            Distance = r.ReadSingle();
        }

        public Edge(ushort destVertexId, float distance)
        {
            GameVertexId = destVertexId;
            Distance = distance;
        }

        public void Save(BinaryWriter w)
        {
            w.Write(GameVertexId);
            w.Write(Distance);
        }
    }
}
