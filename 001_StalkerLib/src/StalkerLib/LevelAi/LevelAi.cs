/*
 * Loads an AI level file into a header and an array of nodes, then writes it back in the version 8
 * or version 10 layout. Read must run before either write, because the writes reuse the loaded
 * header and nodes.
 */
using System;
using System.IO;

namespace StalkerLib.LevelAi
{
    public class LevelAi
    {
        public Header _header;
        AiNode[] _nodes;
        int ColumnLength;
        int RowLength;

        public void Read(string file)
        {
            using BinaryReader r = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read));
            _header = new Header(r);
            _nodes = new AiNode[_header.NodeCount];

            // The grid count is size over cell plus 1.501, rounded down: a box 10 wide with cell
            // 0.7 gives 14.29 + 1.501 = 15.79, so 15.
            ColumnLength = Convert.ToInt32(Math.Floor(_header.Box.SizeX() / _header.Size + 1.5010f));
            RowLength = Convert.ToInt32(Math.Floor(_header.Box.SizeZ() / _header.Size + 1.5010f));
            
            for (int i = 0; i < _nodes.Length; i++)
                _nodes[i] = AiNode.Create(r, _header.Version);
            r.Close();
        }

        public void WriteAsV8(string file)
        {
            using BinaryWriter w = new BinaryWriter(new FileStream(file, FileMode.Create));
            // Overwriting the header version marks the output file and also makes every node pick
            // the matching layout; the in-memory header keeps this new version afterwards.
            _header.Version = AiVersion.AI_VERSION_8;
            _header.Write(w);
            for (int i = 0; i < _nodes.Length; i++)
                _nodes[i].Write(w, _header.Version);
            w.Close();
        }

        public void WriteAsV10(string file)
        {
            using BinaryWriter w = new BinaryWriter(new FileStream(file, FileMode.Create));
            _header.Version = AiVersion.AI_VERSION_10;
            _header.Write(w);
            for (int i = 0; i < _nodes.Length; i++)
                _nodes[i].Write(w, _header.Version);
            w.Close();
        }
    }
}
