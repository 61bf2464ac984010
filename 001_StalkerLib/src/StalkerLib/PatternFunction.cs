/*
 * Loads a binary table from a file in one pass in the constructor, storing everything in private
 * fields. After a header, two uint32 arrays of length `len` are read, then three scalars and
 * `len2` records. Each record lists indices into `buf1`; the product of the referenced `buf1`
 * values gives that record's float count. The sum of those counts decides how many floats are then
 * read into `_data`.
 */
using System;
using System.IO;

namespace StalkerLib
{
    public class PatternFunction
    {
        /// <summary>
        /// One record: a count `Len` and that many indices into `buf1`.
        /// </summary>
        private struct Data
        {
            public UInt32 Len;
            public UInt32[] Buf;
        };
        private Single m004;
        private Single m008;
        private UInt32[] buf1;
        private UInt32[] buf4;
        private Data[] buf3;
        private Single[] _data;
        private UInt32 len2;
        private UInt32 m128;
        private UInt32 Version;
        private UInt32 dummy;
        private UInt32 len;
        private UInt32 m138;
        private UInt32[] buf2;

        public PatternFunction(String fileName)
        {
            using (var r = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
            {
                Version = r.ReadUInt32();
                dummy = r.ReadUInt32();
                len = r.ReadUInt32();
                buf1 = new UInt32[len];
                var m0 = new UInt32[len];
                for (Int32 i = 0; i < len; i++)
                {
                        buf1[i] = r.ReadUInt32();
                    if (i != 0)
                        m0[i] = m0[i - 1] + buf1[i - 1];
                }
                buf2 = new UInt32[len];
                for (Int32 i = 0; i < len; i++)
                {
                    buf2[i] = r.ReadUInt32();
                }
                m138 = r.ReadUInt32();
                m004 = r.ReadSingle();
                m008 = r.ReadSingle();
                len2 = r.ReadUInt32();
                buf3 = new Data[len2];
                buf4 = new UInt32[len2];
                m128 = 0;
                for (Int32 i = 0; i < len2; i++)
                {
                    if (i != 0)
                        buf4[i] = m128;
                    buf3[i].Len = r.ReadUInt32();
                    buf3[i].Buf = new UInt32[buf3[i].Len];
                    for (Int32 j = 0; j < buf3[i].Buf.Length; j++)
                    {
                        buf3[i].Buf[j] = r.ReadUInt32();
                    }
                    // The product starts at 1, so a record with no indices adds 1; each index must
                    // be below `len`, or indexing `buf1` throws.
                    UInt32 tmp = 1;
                    for (Int32 j = 0; j < buf3[i].Buf.Length; j++)
                    {
                        tmp *= buf1[buf3[i].Buf[j]];
                    }
                    // E.g. `buf1` = {3,4,2} and records {0,1} then {2}: products 12 and 2, `buf4`
                    // = {0,12}, final `m128` = 14.
                    m128 += tmp;
                }
                // The float block's length is the total of all record products, so it is read only
                // after every record.
                _data = new Single[m128];
                for (Int32 i = 0; i < _data.Length; i++)
                {
                    _data[i] = r.ReadSingle();
                }
            }
        }
    }
}
