/*
 * Small readers for spawn-entity state. cse_common keeps the state block as raw bytes of the given
 * size, while cse_alife_graph_point decodes its block and writes it back out as key lines. The
 * internal classes cse_visual, cse_shape, cse_ph_skeleton and cse_motion each read their own
 * fragment from a packet for a containing entity. Most of them add an Export that appends a
 * commented header and key = value lines to a shared StreamWriter. Each Read must be called at the
 * point in the stream where its fragment begins.
 */
using System;
using System.IO;
using System.Text;

namespace StalkerLib.Entity
{
    /// <summary>
    /// Version numbers that entity readers compare with m_version; the trader reader's upper bound
    /// of 118 equals SOC.
    /// </summary>
    public class Versions
    {
        public const int SOC        = 118;
        public const int CS         = 124;
        public const int BUILD_2215 = 101;
    }

    public class cse_common : cse_abstract
    {
        private byte[] _state;
        private byte[] _update;

        public override void STATE_Read(Packet packet, uint size)
        {
            // Copies exactly size bytes without decoding, which keeps the packet position right
            // for whatever follows.
            _state = packet.r_bytes((int)size);
        }
    }

    public class cse_alife_graph_point : cse_abstract
    {
        private string m_connection_point_name;
        private string m_connection_level_name;
        private byte[] m_locations;

        public override void STATE_Read(Packet packet, uint size)
        {
            m_connection_point_name = packet.r_sz();
            // Older versions store a 32-bit value instead of the level name. It is consumed and
            // dropped, leaving m_connection_level_name null, which Export writes as an empty
            // value.
            if (m_version >= 33)
                m_connection_level_name = packet.r_sz();
            else
                packet.r_s32();

            // Always four single bytes, written by Export as location0 to location3.
            m_locations = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                m_locations[i] = packet.r_u8();
            }
        }
        public override void Export(StreamWriter w)
        {
            base.Export(w);
            w.WriteLine();
            w.WriteLine(";cse_alife_graph_point properties");
            w.WriteLine("connection_point_name = {0}", m_connection_point_name);
            w.WriteLine("connection_level_name = {0}", m_connection_level_name);
            w.WriteLine("location0 = {0}", m_locations[0]);
            w.WriteLine("location1 = {0}", m_locations[1]);
            w.WriteLine("location2 = {0}", m_locations[2]);
            w.WriteLine("location3 = {0}", m_locations[3]);
        }
    }

    internal class cse_visual
    {
        const byte FL_OBSTACLE  = (0);	// static in AI-Map
        public string m_visual_name;
        public string m_startup_animation;
        public byte m_flags;

        public void Read(Packet packet, uint version)
        {
            m_visual_name = packet.r_sz();
            // Flags exist only above version 103; older data leaves m_flags at 0.
            if (version > 103)
                m_flags = packet.r_u8();
        }

        public void Export(StreamWriter w)
        {
            w.WriteLine();
            w.WriteLine(";cse_visual properties");
            w.WriteLine("visual_name = {0}", m_visual_name);
            w.WriteLine("visual_flags = {0}", m_flags);
        }
    }

    internal class cse_shape
    {
        Shape[] m_shapes;

        public void Read(Packet packet)
        {
            // The count is one byte, so there are at most 255 shapes.
            uint shape_count = packet.r_u8();
            m_shapes = new Shape[shape_count];

            for (int i = 0; i < shape_count; i++)
            {
                Shape shape = new Shape();
                m_shapes[i] = shape;

                shape.type = packet.r_u8();
                // A type other than 0 or 1 reads no payload and leaves both members unset; Export
                // later throws on such a shape.
                if (shape.type == 0)        // sphere
                {
                    shape.sphere = new FSphere(packet);
                }
                else if (shape.type == 1)   // box
                {
                    shape.box = packet.r_matrix();
                }
            }
        }

        public void Export(StreamWriter w)
        {
            // With no shapes nothing is written, not even the header.
            if (m_shapes.Length == 0)
                return;

            w.WriteLine();
            w.WriteLine(";cse_shape properties");
            // Builds the list line; for example, three shapes give shapes = shape0, shape1,
            // shape2.
            StringBuilder sb = new StringBuilder("shapes = shape0");
            for (int i = 1; i < m_shapes.Length; i++)
                sb.AppendFormat(", shape{0}", i);
            w.WriteLine(sb.ToString());

            for (int i = 0; i < m_shapes.Length; i++)
            {
                if (m_shapes[i].type == 1)
                {
                    w.WriteLine("shape{0}:type = box", i);
                    w.WriteLine("shape{0}:axis_x = {1}", i, m_shapes[i].box.i );
                    w.WriteLine("shape{0}:axis_y = {1}", i, m_shapes[i].box.j );
                    w.WriteLine("shape{0}:axis_z = {1}", i, m_shapes[i].box.k );
                    w.WriteLine("shape{0}:offset = {1}", i, m_shapes[i].box.c );
                }
                else if (m_shapes[i].type == 0)
                {
                    w.WriteLine("shape{0}:type = sphere", i);
                    w.WriteLine("shape{0}:offset = {1}", i, m_shapes[i].sphere.Center);
                    w.WriteLine("shape{0}:radius = {1}", i, m_shapes[i].sphere.Radius);
                }
                else
                    throw new Exception("unknown shape type");
            }
        }
    }

    internal class cse_ph_skeleton
    {
        /// <summary>
        /// Filled only by DataLoad; Export writes none of it.
        /// </summary>
        private class SPHBonesData
        {
            private UInt64 m1;
            private UInt16 m2;
            private FVector m3;
            private FVector m4;
            private UInt16 m5;

            public void net_Load(Packet packet)
            {
                m1 = packet.r_u64();
                m2 = packet.r_u16();
                m3 = packet.r_vec3();
                m4 = packet.r_vec3();
                m5 = packet.r_u16();
            }
        }

        /// <summary>
        /// Single-bit values, so they can be combined in m_flags.
        /// </summary>
        public const byte FL_ACTIVE     = 1;
        public const byte FL_SPAWN_COPY = 2;
        public const byte FL_SAVED_DATA = 4;
        public const byte FL_NOT_SAVE   = 8;

        public string m_root_bone;
        public byte m_flags;
        public UInt16 m_source_id;
        private SPHBonesData _boneData;

        public virtual void STATE_Read(Packet packet, uint size)
        {
            m_root_bone = packet.r_sz();
            m_flags     = packet.r_u8();
            m_source_id = packet.r_u16();
        }

        /// <summary>
        /// Separate from STATE_Read, so the caller decides whether and when the bone block is read
        /// from the stream.
        /// </summary>
        public void DataLoad(Packet packet)
        {
            _boneData = new SPHBonesData();
            _boneData.net_Load(packet);
        }

        public void Export(StreamWriter w)
        {
            w.WriteLine();
            w.WriteLine(";cse_ph_skeleton properties");
            w.WriteLine("skeleton_name = {0}", m_root_bone);
            w.WriteLine("skeleton_flags = {0}", m_flags);
            w.WriteLine("source_id = {0}", m_source_id);
        }
    }

    internal class cse_motion
    {
        string m_motion_name;

        public void Read(Packet packet)
        {
            m_motion_name = packet.r_sz();
        }

        public void motion_write(Packet packet)
        {
        }
    }
}
