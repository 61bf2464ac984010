/*
 * Reads a monster's restrictor strings, smart terrain ID and task flag after the creature fields,
 * each behind its own version check.
 */
namespace StalkerLib.Entity
{
    class cse_alife_monster_abstract : cse_alife_creature_abstract
    {
        ushort m_next_graph_id;
        ushort m_prev_graph_id;
        float m_distance_from_point;
        float m_distance_to_point;
        string m_out_space_restrictors;
        string m_in_space_restrictors;
        protected ushort m_smart_terrain_id;

        private bool m_task_reached;

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            if (m_version > 72)
            {
                m_out_space_restrictors = packet.r_sz();

                // The in-restrictor string exists only from 74 on. It is checked inside the outer
                // test, so it never appears without the out string.
                if (m_version > 73)
                    m_in_space_restrictors = packet.r_sz();
            }

            if (m_version > 111)
                m_smart_terrain_id = packet.r_u16();

            if (m_version > 113)
                m_task_reached = packet.r_bool();
        }
    }
}
