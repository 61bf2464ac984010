/*
 * Holds an orientation as three public float angles: yaw, pitch and roll.
 */
namespace StalkerLib
{
    public struct Rotation
    {
        public float yaw, pitch, roll;
    }
}
