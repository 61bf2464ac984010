/*
 * Reads the object state that follows the spawn header and appends it to the export. The version
 * taken from the header by cse_abstract.SpawnRead decides which fields are present: old layouts
 * carry legacy values that are read and dropped, newer ones add flags, custom data and story ids.
 * Every read consumes from the shared packet position, so the order of the steps must match the
 * stream.
 */
using System;
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_object : cse_abstract
    {
        /// <summary>
        /// Names the bits for export only; reading keeps the raw u32.
        /// </summary>
        [Flags]
        enum ObjectFlags: UInt32
        {
            NOT_SET = 0,

            FL_USE_SWITCHES = 1 << 0,
            FL_SWITCH_ONLINE = 1 << 1,
            FL_SWITCH_OFFLINE = 1 << 2,
            FL_INTERACTIVE = 1 << 3,
            FL_VISIBLE_FOR_AI = 1 << 4,
            FL_USEFUL_FOR_AI = 1 << 5,
            FL_OFFLINE_NO_MOVE = 1 << 6,
            FL_USED_AI_LOCATIONS = 1 << 7,
            FL_GROUP_BEHAVIOUR = 1 << 8,

            FL_CAN_SAVE = 1 << 9,

            FL_VISIBLE_FOR_MAP = 1 << 10,
            FL_USE_SMART_TERRAINS = 1 << 11,
            FL_CHECK_FOR_SEPARATOR = 1 << 12,
            FL_CORPSE_REMOVAL = 1 << 13,

            FL_CUSTOM = 1 << 23
        };

        const UInt32 FL_USE_SWITCHES = 1 << 0;
        const UInt32 FL_SWITCH_ONLINE = 1 << 1;
        const UInt32 FL_SWITCH_OFFLINE = 1 << 2;
        const UInt32 FL_INTERACTIVE = 1 << 3;
        const UInt32 FL_VISIBLE_FOR_AI = 1 << 4;
        const UInt32 FL_USEFUL_FOR_AI = 1 << 5;
        const UInt32 FL_OFFLINE_NO_MOVE = 1 << 6;
        const UInt32 FL_USED_AI_LOCATIONS = 1 << 7;
        const UInt32 FL_GROUP_BEHAVIOUR = 1 << 8;
        const UInt32 FL_CAN_SAVE = 1 << 9;
        const UInt32 FL_VISIBLE_FOR_MAP = 1 << 10;
        const UInt32 FL_USE_SMART_TERRAINS = 1 << 11;
        const UInt32 FL_CHECK_FOR_SEPARATOR = 1 << 12;
        const UInt32 FL_CORPSE_REMOVAL = 1 << 13;
        const UInt32 FL_CUSTOM = 1 << 23;

        private UInt16 m_graph_id;
        private float m_distance;
        private bool m_direct_control;
        private UInt32 m_node_id;
        private UInt32 m_flags;
        private UInt32 m_story_id;
        private UInt32 m_spawn_story_id;

        /// <summary>
        /// size is not used; how much is read follows from the version gates alone.
        /// </summary>
        public override void STATE_Read(Packet packet, UInt32 size)
        {
            // Legacy leading values are read and dropped: a signed byte at version 24 or lower, a
            // float from 25 to 82, an s32 below 83, a u16 below 4. Example: version 20 reads s8,
            // s32, graph id, distance, direct control and node id, and nothing more.
            if (m_version >= 1)
            {
                if (m_version <= 24)
                {
                    packet.r_s8();
                }
                else if ((m_version < 83))
                {
                    packet.r_float();
                }

                if (m_version < 83)
                {
                    packet.r_s32();
                }

                if (m_version < 4) 
                {
                    packet.r_u16();
                }

                m_graph_id = packet.r_u16();

                m_distance = packet.r_float();
            }

            if (m_version >= 4)
            {
                // Only bit 0 of the u32 is kept.
                m_direct_control = (packet.r_u32() & 1) != 0;
            }

            if (m_version >= 8)
            {
                m_node_id = packet.r_u32();
            }
            
            // Spawn id sits here only for versions 23 to 79; above 79 SpawnRead has already read
            // it from the header.
            if (m_version > 22 && m_version <= 79)
            {
                m_spawn_id = packet.r_u16();
            }
                
            // Versions 24 to 83 carry a string that is skipped.
            if (m_version > 23 && m_version < 84)
            {
                packet.skip_sz();
            }

            if (m_version > 49)
            {
                m_flags = packet.r_u32();
            }

            if (m_version > 57)
            {
                m_ini_string = packet.r_sz();
            }
            
            if (m_version > 61)
            {
                m_story_id = packet.r_u32();
            }

            // Example: version 124 reads graph id, distance, direct control, node id, flags,
            // custom data and both story ids, with no legacy values.
            if (m_version > 111)
            {
                m_spawn_story_id = packet.r_u32();
            }
        }

        public override void Export(StreamWriter w)
        {
            base.Export(w);

            w.WriteLine();
            w.WriteLine(";cse_alife_object properties");

            w.WriteLine("game_vertex_id = {0}", m_graph_id);
            w.WriteLine("distance = {0}", m_distance);
            w.WriteLine("direct_control = {0}", m_direct_control);
            w.WriteLine("level_vertex_id = {0}", m_node_id);

            // Prints the complement of the stored flags by enum name: 0xFFFFFFFF gives NOT_SET,
            // 0xFFFFFFF0 gives the four lowest names; any set bit without a name, such as bit 14,
            // makes the value print as a plain number.
            w.WriteLine("object_flags = {0}", (ObjectFlags)~m_flags);

            w.WriteLine("custom_data= {0}", m_ini_string);

            w.WriteLine("story_id = {0}", m_story_id);
            w.WriteLine("spawn_story_id = {0}", m_spawn_story_id);
        }
    }
}
