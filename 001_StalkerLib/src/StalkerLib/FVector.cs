/*
 * A three-float vector that reads its X, Y and Z in that order from a binary stream and adds
 * component by component.
 */
using System.IO;

namespace StalkerLib
{
    public struct FVector
    {
        public float X, Y, Z;

        public FVector(BinaryReader r)
        {
            X = r.ReadSingle();
            Y = r.ReadSingle();
            Z = r.ReadSingle();
        }

        public static FVector operator +(FVector a, FVector b)
        {
            FVector v;
            v.X = a.X + b.X;
            v.Y = a.Y + b.Y;
            v.Z = a.Z + b.Z;
            return v;
        }
    }
}
