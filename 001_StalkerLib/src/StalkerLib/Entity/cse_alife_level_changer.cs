/*
 * Reads a level changer's destination after the restrictor data: graph and node ids, position,
 * angles, target level names and, in newer versions, a silent-mode flag.
 */
namespace StalkerLib.Entity
{
    class cse_alife_level_changer : cse_alife_space_restrictor
    {
        private ushort m_next_graph_id;
        private uint m_next_node_id;
        private FVector m_next_position;
        private FVector m_angles;
        private string m_level_to_change;
        private string m_level_point_to_change;
        private bool m_silent_mode;
        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            // Versions below 34 store two ints that are read and dropped, leaving the destination
            // ids, position and angles at their defaults.
            if (m_version < 34)
            {
                packet.r_s32();
                packet.r_s32();
            }
            else
            {
                m_next_graph_id = packet.r_u16();
                m_next_node_id = packet.r_u32();
                m_next_position = packet.r_vec3();

                // read 3 angles instead of 1 angle for level changers
                if (m_version > 53)
                {
                    m_angles = packet.r_vec3();
                }
                else
                {
                    // Versions 34 to 53 hold a single angle, which becomes Y with X and Z zeroed.
                    m_angles.X = 0f;
                    m_angles.Y = packet.r_float();
                    m_angles.Z = 0f;
                }
            }

            m_level_to_change = packet.r_sz();
            m_level_point_to_change = packet.r_sz();

            if (m_version > 116)
                m_silent_mode = packet.r_bool();
        }
    }
}
