/*
 * A level point attached to a game vertex: a coordinate, a level vertex id and a distance, stored
 * as a 20-byte record in the level-point table.
 */
using System.IO;

namespace StalkerLib.GameGraph3
{
    public class LevelPoint
    {
        public Point Coor;
        public uint LevelVertexId;
        public float Distance;

        public int NewIndex;

        public LevelPoint(BinaryReader r)
        {
            Coor = new Point(r);
            LevelVertexId = r.ReadUInt32();
            Distance = r.ReadSingle();
        }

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
