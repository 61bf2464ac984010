/*
 * Loads, saves and converts a table of a header plus fixed-size edge records, in three forms: a
 * two-chunk binary file, a single length-prefixed block inside another stream, and an editable
 * text file. Every path fills or reads the same pair of fields: `_header`, whose `EdgeCount` sizes
 * the `Edges` array, and `Edges` itself. Binary writers emit each edge as 6 bytes, a 2-byte `Unk1`
 * then a 4-byte `Distance`. `Export` and `Import` share a text layout, so an exported file can be
 * read back.
 */
using System;
using System.Globalization;
using System.IO;

namespace StalkerLib
{
    public class CrossTable
    {
        public Header _header;

        public Edge[] Edges;

        public void Read(String file)
        {
            using ChunkedFile f = new ChunkedFile(file);
            // The first chunk must have index 0 to hold the header; with any other index `_header`
            // keeps whatever value it had before.
            Chunk c=f.OpenChunk();
            if (c.Index == 0) //header
                _header = new Header(f.Reader);

            f.CloseChunk();

            c = f.OpenChunk();
            if (c.Index == 1) //edges
            {
                // The array length comes from the header, so the edge chunk can only be read after
                // the header chunk.
                Edges = new Edge[_header.EdgeCount];
                for (int i = 0; i < Edges.Length; i++)
                    Edges[i] = new Edge(f.Reader);
            }

            f.CloseChunk();
            f.Dispose();
        }
        /// <summary>
        /// Reads one length-prefixed block from the caller's reader and leaves the stream
        /// positioned just after the last edge.
        /// </summary>
        public void ReadV9(BinaryReader r)
        {
            uint size = r.ReadUInt32();
            _header = new Header(r);
            Edges = new Edge[_header.EdgeCount];
            for (int i = 0; i < Edges.Length; i++)
                Edges[i] = new Edge(r);
        }
        public void WriteV9(BinaryWriter w)
        {
            // The prefix counts its own 4 bytes, the header and 6 bytes per edge; e.g. a 44-byte
            // header with 10 edges gives 4 + 44 + 60 = 108.
            w.Write((uint)(4 + _header.Size + Edges.Length*6));
            _header.Write(w);
            for (int i = 0; i < Edges.Length; i++)
            {
                w.Write(Edges[i].Unk1);
                w.Write(Edges[i].Distance);
            }
        }
        public void Write(String file)
        {
            using BinaryWriter w = new BinaryWriter(new FileStream(file, FileMode.Create));
            // Layout mirrors `Read`: chunk id 0, header size, header, then chunk id 1, edge byte
            // count, edges, each id and size as a uint32.
            UInt32 vl = 0;
            w.Write(vl);
            vl = _header.Size;
            w.Write(vl);
            _header.Write(w);
            vl = 1;
            w.Write(vl);
            vl = System.Convert.ToUInt32(Edges.Length * 6);
            w.Write(vl);
            for (int i = 0; i < Edges.Length; i++)
            {
                w.Write(Edges[i].Unk1);
                w.Write(Edges[i].Distance);
            }
            w.Close();
        }
        public void Export(String file)
        {
            using StreamWriter w = new StreamWriter(new FileStream(file, FileMode.Create));
            _header.Export(w);
            for (int i = 0; i < Edges.Length; i++)
            {
                // Lines look like "edge_3 = 7, 1.5"; invariant culture keeps '.' as the decimal
                // point so `Import` parses it the same on any locale.
                w.WriteLine("edge_{0} = {1}, {2}", i, Edges[i].Unk1, Edges[i].Distance.ToString(CultureInfo.InvariantCulture));
            }
            w.Close();
        }
        public void Import(String file)
        {
            using StreamReader r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read));
            uint edgeIndex = 0;
            char[] delim = {'=', ','};
            while (true)
            {
                String l = r.ReadLine();
                if (l == null)
                    break;
                // The header section must come before any edge line, since `Edges` is only
                // allocated here.
                if (l == "[header]")
                {
                    _header = new Header(r);
                    Edges = new Edge[_header.EdgeCount];
                }
                else if (l.StartsWith("edge_"))
                {
                    // "edge_3 = 7, 1.5" splits into "edge_3 ", " 7", " 1.5"; the number in the
                    // name is ignored and edges fill in file order.
                    string[] vals = l.Split(delim);
                    Edges[edgeIndex++] = new Edge(Convert.ToUInt16(vals[1]), Convert.ToSingle(vals[2], CultureInfo.InvariantCulture));
                }
            }
            r.Close();
        }
    }
}
