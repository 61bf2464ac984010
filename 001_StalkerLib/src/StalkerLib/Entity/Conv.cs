/*
 * Reinterprets an int's four bytes as a float, so 1065353216 (0x3F800000) comes back as 1.0f.
 */
using System.IO;

namespace StalkerLib.Entity
{
    class Conv
    {
        public static float IntToFloat(int i)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(i);
            ms.Position = 0;
            BinaryReader br = new BinaryReader(ms);
            return br.ReadSingle();
        }
    }
}
