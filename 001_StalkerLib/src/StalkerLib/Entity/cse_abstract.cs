/*
 * Base for entity records read from a spawn packet. SpawnRead reads a common header, then a block
 * of fields each gated on m_version, then a u16 size, and passes control to the subclass's
 * STATE_Read, which continues from the same packet position. Export writes the header fields as
 * key = value lines that subclasses extend by calling base.Export first. set_save_marker keeps a
 * stack of open stream positions that subclasses open and close in pairs.
 */
using StalkerLib;
using StalkerLib.Ogf;
using System;
using System.Collections.Generic;

namespace StalkerLib.Entity
{
    public abstract class cse_abstract
    {
        public const ushort M_UPDATE = 0;
        public const ushort M_SPAWN = 1;

        const ushort FL_SPAWN_ENABLED = 1 << 0;
        const ushort FL_SPAWN_ON_SURGE_ONLY = 1 << 1;
        const ushort FL_SPAWN_SINGLE_ITEM_ONLY = 1 << 2;
        const ushort FL_SPAWN_IF_DESTROYED_ONLY = 1 << 3;
        const ushort FL_SPAWN_INFINITE_COUNT = 1 << 4;
        const ushort FL_SPAWN_DESTROY_ON_SPAWN = 1 << 5;

        /// <summary>
        /// All-ones sentinels; m_cs_unk1_u16 takes UNDEF16 when its version gate fails.
        /// </summary>
        const byte UNDEF8 = Byte.MaxValue;
        const UInt16 UNDEF16 = UInt16.MaxValue;
        const UInt32 UNDEF32 = UInt32.MaxValue;

        string m_s_name;
        string m_s_name_replace;
        /// <summary>
        /// Gates every version-dependent read here and in subclasses; it is only set when header
        /// flag bit 32 is present, so a new object keeps 0.
        /// </summary>
        protected UInt16 m_version;
        protected UInt16 m_script_version;
        UInt16 m_respawn_time;
        UInt16 m_id;
        UInt16 m_id_parent;
        UInt16 m_id_phantom;
        byte m_s_game_id;
        byte m_s_rp;
        UInt16 m_s_flags;

        UInt16 m_cs_unk1_u16;

        public FVector m_o_position;
        protected FVector m_o_angle;

        protected string m_ini_string;

        protected UInt16 m_spawn_id;

        protected string m_clsid;

        /// <summary>
        /// Left unset when the version is 70 or lower or the stored length is zero.
        /// </summary>
        byte[] m_binder_data;


        //m_spawn_probability
        float m_spawn_probability;
        //m_spawn_flags
        UInt32 m_spawn_flags;
        //m_spawn_control
        string m_spawn_control;
        //m_spawn_count
        UInt32 m_spawn_count;
        //m_max_spawn_count
        UInt32 m_max_spawn_count;
        //m_last_spawn_time
        UInt64 m_last_spawn_time;
        //m_min_spawn_interval
        UInt64 m_min_spawn_interval;
        //m_max_spawn_interval
        UInt64 m_max_spawn_interval;

        /// <summary>
        /// Offsets of open save markers, innermost on top.
        /// </summary>
        Stack<sm_record> m_markers;


        public cse_abstract()
        {
            m_markers = new Stack<sm_record>();
            m_spawn_probability = 1f;
            // These defaults survive whenever the packet omits the spawn-control block, which
            // happens outside versions 83 to 111; 31 sets the five lowest flag bits.
            m_spawn_flags = 31; //FL_SPAWN_ENABLED | FL_SPAWN_ON_SURGE_ONLY | FL_SPAWN_SINGLE_ITEM_ONLY | FL_SPAWN_IF_DESTROYED_ONLY | FL_SPAWN_INFINITE_COUNT;
        }

        /// <summary>
        /// Reads the subclass state that follows the u16 size field; size is that field minus 2.
        /// </summary>
        public abstract void STATE_Read(Packet packet, UInt32 size);

        public void SpawnRead(Packet packet)
        {
            packet.r_begin();
            m_s_name = packet.r_sz();
            m_s_name_replace = packet.r_sz();

            m_s_game_id = packet.r_u8();
            m_s_rp = packet.r_u8();
            m_o_position = packet.r_vec3();
            m_o_angle = packet.r_vec3();
            m_respawn_time = packet.r_u16();

            m_id = packet.r_u16();
            m_id_parent = packet.r_u16();
            m_id_phantom = packet.r_u16();
            m_s_flags = packet.r_u16();

            // Bit 32 says a version field follows; without it m_version keeps its prior value, 0
            // on a new object, and none of the version-gated reads below take place.
            if ((m_s_flags & 32) == 32)
            {
                m_version = packet.r_u16();
            }

            //unpacking...
            {
                // Example: version 124 reads the unknown u16, script version, a u16 binder length
                // and spawn id, and skips the block below; version 90 sets the unknown to UNDEF16,
                // reads a u8 binder length, spawn id, then probability, the spawn-count fields and
                // both intervals.
                if (m_version > 120)
                    m_cs_unk1_u16 = packet.r_u16();
                else
                    m_cs_unk1_u16 = UNDEF16;

                if (m_version > 69)
                    m_script_version = packet.r_u16();

                if (m_version > 70)
                {
                    ushort N = 0;

                    if (m_version > 93)
                        N = packet.r_u16();
                    else
                        N = packet.r_u8();

                    // A zero length reads no bytes.
                    if (N != 0)
                        m_binder_data = packet.r_bytes(N);
                }

                if (m_version > 79)
                    m_spawn_id = packet.r_u16();


                // Spawn-control fields exist only between versions 83 and 111, with each sub-block
                // starting at a higher version.
                if (m_version < 112)
                {
                    //#mp_version
                    if (m_version > 82)
                    {
                        //m_spawn_probability
                        m_spawn_probability = packet.r_float();
                    }

                    //#mp_version
                    if (m_version > 83)
                    {
                        //m_spawn_flags
                        m_spawn_flags = packet.r_u32();

                        //m_spawn_control
                        m_spawn_control = packet.skip_sz();

                        //m_max_spawn_count
                        m_max_spawn_count = packet.r_u32();
                        //m_spawn_count
                        m_spawn_count = packet.r_u32();
                        //m_last_spawn_time
                        m_last_spawn_time = packet.r_u64();
                    }

                    //#mp_version
                    if (m_version > 84)
                    {
                        //m_min_spawn_interval
                        m_min_spawn_interval = packet.r_u64();
                        //m_max_spawn_interval
                        m_max_spawn_interval = packet.r_u64();
                    }
                }
            }

            // The subclass is handed this value minus 2, so 50 becomes 48.
            var chunk_size = packet.r_u16();

            packet.r_tell();

            // Subclass reads start right after the size field, so nothing may be read between
            // these steps.
            STATE_Read(packet, chunk_size - 2u);

            packet.r_tell();
        }



        protected enum esm_mode
        {
            SM_SAVE,
            SM_LOAD
        }
        struct sm_record
        {
            public string name;
            public int offset;

            public sm_record(string name, int offset)
            {
                this.name = name;
                this.offset = offset;
            }
        };


        /// <summary>
        /// Opens a marker when check is false, storing the current write or read offset as mode
        /// selects; closes the most recent one when check is true. Below version 123 it does
        /// nothing, so opens and closes pair up only if the version is the same for both.
        /// </summary>
        protected void set_save_marker(Packet packet, esm_mode mode, bool check, string name)
        {
            if (m_version < 123)
                return;

            if (check)
            {
                // Closing with no open marker makes Stack.Peek throw, so every close needs an
                // earlier open; name is only used when opening.
                sm_record marker = m_markers.Peek();
                if (mode == esm_mode.SM_SAVE)
                {
                    // Writes the bytes written since the open, e.g. opened at 100 and closed at
                    // 164 gives 64; the mask keeps the value in u16 range so the conversion does
                    // not throw.
                    int diff = packet.w_tell() - marker.offset;
                    packet.w_u16(Convert.ToUInt16(diff & 0xFFFF));
                }
                else
                {
                    // On load the stored distance is read and discarded, only advancing the
                    // position.
                    packet.r_u16();
                }
                m_markers.Pop();
                return;
            }

            m_markers.Push(new sm_record(name, mode == esm_mode.SM_SAVE ? packet.w_tell() : packet.r_tell()));
        }

       


        /// <summary>
        /// Subclasses call this first and append their own sections; null strings, such as an
        /// unread spawn control, print as empty.
        /// </summary>
        public virtual void Export(System.IO.StreamWriter w)
        {
            w.WriteLine(";cse_abstract properties");

            w.WriteLine("section_name = {0}", m_s_name);
            w.WriteLine("name = {0}", m_s_name_replace);

            w.WriteLine("s_gameid = {0}", m_s_game_id);
            w.WriteLine("s_rp = {0}", m_s_rp);
            w.WriteLine("position = {0}", m_o_position);
            w.WriteLine("direction = {0}", m_o_angle);

            w.WriteLine("respawn_time = {0}", m_respawn_time);

            w.WriteLine("unknown_id = {0}", m_id);
            w.WriteLine("parent_id = {0}", m_id_parent);
            w.WriteLine("phantom_id = {0}", m_id_phantom);
            w.WriteLine("spawn_id = {0}", m_spawn_id);

            w.WriteLine("s_flags = {0}", m_s_flags);
            // Printed in hex, e.g. 124 as 0x7C.
            w.WriteLine("version = 0x{0:X}", m_version);

            w.WriteLine("script_version = {0}", m_script_version);

            w.WriteLine("m_cs_unk1_u16 = {0}", m_cs_unk1_u16);


            w.WriteLine("m_spawn_probability = {0}", m_spawn_probability);
            w.WriteLine("m_spawn_flags = {0}", m_spawn_flags);
            w.WriteLine("m_spawn_control = {0}", m_spawn_control);
            w.WriteLine("m_max_spawn_count = {0}", m_max_spawn_count);
            w.WriteLine("m_spawn_count = {0}", m_spawn_count);
            w.WriteLine("m_last_spawn_time = {0}", m_last_spawn_time);
            w.WriteLine("m_min_spawn_interval = {0}", m_min_spawn_interval);
            w.WriteLine("m_max_spawn_interval = {0}", m_max_spawn_interval);
        }
    }
}
