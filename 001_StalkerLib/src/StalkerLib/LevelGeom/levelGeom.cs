/*
 * Parses a level geometry file into a format version and an array of vertex buffers. The
 * constructor walks the file's top-level chunks in order. From the header chunk it takes the
 * version. From the vertex-buffer chunk it reads a count, then one record per buffer. Each record
 * is a vertex declaration, a vertex count and the buffer data, and it is passed with the chunk's
 * reader to Xr_VBuf. Chunks with any other ID are opened and closed without being read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace StalkerLib.LevelGeom
{
    public class LevelGeom
    {
        ushort Version;
        Xr_VBuf[] _vbufs;

        public LevelGeom(string levelPath)
        {
            using ChunkedFile f = new ChunkedFile(Path.Combine(levelPath, @"level.geom"));
            for (;;)
            {
                Chunk c = f.OpenChunk();
                // OpenChunk yields null once no chunks remain, which ends the loop. Each chunk is
                // closed at the bottom of the loop before the next one is opened.
                if (c == null)
                    break;
                switch ((ChunkIdV13)c.Index)
                {
                    case ChunkIdV13.FSL13_HEADER:
                        this.Version = c.Reader.r_u16();
                        // The header's second 16-bit field is read so the position stays in step,
                        // but it is not stored.
                        c.Reader.r_u16();
                        break;
                    case ChunkIdV13.FSL13_VB:
                        uint vb_count = c.Reader.r_u32();
                        _vbufs = new Xr_VBuf[vb_count];
                        for (uint i = 0; i < vb_count; ++i)
                        {
                            List<d3d_vertex_element> v0 = new List<d3d_vertex_element>();
                            d3d_vertex_element el = new d3d_vertex_element();
                            // A declaration is a list of 8-byte elements ended by one whose type
                            // is UNUSED. That terminator is consumed from the stream but not
                            // added, so v0 holds only real elements, and a declaration that starts
                            // with UNUSED gives an empty list.
                            for (; ; )
                            {
                                el = new d3d_vertex_element(c.Reader);
                                if (el.Type == D3D_VE_TYPE.UNUSED)
                                    break;
                                v0.Add(el);
                            }
                            // n is this buffer's vertex count, read straight after its declaration
                            // and before the data handed to Xr_VBuf.
                            uint n = c.Reader.r_u32();
                            _vbufs[i] = new Xr_VBuf(c.Reader, n, v0);
                        }
                        break;
                }
                f.CloseChunk();
            }
        }


        enum D3D_VE_TYPE
        {
            FLOAT1 = 0,
            FLOAT2 = 1,
            FLOAT3 = 2,
            FLOAT4 = 3,
            D3DCOLOR = 4,
            UBYTE4 = 5,
            SHORT2 = 6,
            SHORT4 = 7,
            UBYTE4N = 8,
            SHORT2N = 9,
            SHORT4N = 10,
            USHORT2N = 11,
            USHORT4N = 12,
            UDEC3 = 13,
            DEC3N = 14,
            FLOAT16_2 = 15,
            FLOAT16_4 = 16,
            UNUSED = 17,
        }

        /// <summary>
        /// The field order follows Direct3D 9's vertex element: two 16-bit values and then four
        /// bytes, which is 8 bytes per element as the constructor reads them.
        /// </summary>
        struct d3d_vertex_element
        {
            ushort stream;
            ushort offset;
            public D3D_VE_TYPE Type;
            byte method;
            byte usage;
            byte usage_index;

            public d3d_vertex_element(Reader r)
            {
                stream = r.r_u16();
                offset = r.r_u16();
                Type = (D3D_VE_TYPE)r.r_u8();
                method = r.r_u8();
                usage = r.r_u8();
                usage_index = r.r_u8();
 
            }
        }

        enum ChunkIdV13
        {
            FSL13_HEADER        =   0x01,
            FSL13_SHADERS		=   0x02,
            FSL13_VISUALS		=   0x03,
            FSL13_PORTALS		=   0x04,
            FSL13_LIGHT_DYNAMIC	=   0x06,
            FSL13_GLOWS			=   0x07,
            FSL13_SECTORS		=   0x08,
            FSL13_VB			=   0x09,
            FSL13_IB			=   0x0A,
            FSL13_SWIS			=   0x0B,
        };

        enum ChunkId
        {
            FSL_HEADER = 0x01,
        }

        class xr_flexbuf
        {
            bool m_owner;
            uint m_size;
            public bool Owner { get { return m_owner; } }
            public uint Size { get { return m_size; } }

            /// <summary>
            /// clear is virtual and is called from this constructor. In C#, an override in a
            /// derived class would run before that class's own constructor body.
            /// </summary>
            protected xr_flexbuf()
            {
                clear();
            }

            protected void set_size(uint size)
            {
                m_size = size;
            }

            protected void set_owner(bool owner)
            {
                m_owner = owner;
            }

            protected virtual void clear()
            {
                m_size = 0;
                m_owner = true;
            }
        }

        class Xr_VBuf : xr_flexbuf
        {
            uint m_signature;
            FVector[] m_points;
            FVector[] m_normals;
            FVector2[] m_texcoords;
            FVector2[] m_lightmaps;
            FInfluence[] m_influences;
            FColor[] m_colors;

            public Xr_VBuf(Reader r, uint n, List<d3d_vertex_element> els)
            {
            }
        };
    }

    
}
