/*
 * Wraps a colour packed into a single 32-bit unsigned integer.
 */
namespace StalkerLib
{
    public struct rgba32
    {
        public uint color;
    }
}
