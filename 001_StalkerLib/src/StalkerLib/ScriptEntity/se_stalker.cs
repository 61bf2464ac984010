/*
 * Reads a stalker's script fields after the human stalker data. Versions 122 and up use one layout
 * gated on m_script_version 7 and 8. Versions 118 and 101 share an older layout gated on script
 * versions 3, 5 and 6. Other versions read nothing more.
 */
using StalkerLib.Entity;

namespace StalkerLib.ScriptEntity
{
    class se_stalker : cse_alife_human_stalker
    {
        byte m_job_online;
        bool m_was_in_smart_terrain;
        bool m_death_dropped;
        string m_squad_id;
        bool m_sim_forced_online;

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            if (m_version >= 122)
            {
                m_job_online = packet.r_u8();

                // Values above 2 are followed by a string that is skipped. For example, 3 reads
                // one more string and 2 does not.
                if (m_job_online > 2)
                    packet.skip_sz();

                m_death_dropped = packet.r_bool();

                // The squad ID string exists from script version 7 and the forced-online flag from
                // 8. An object at script version 7 therefore stops after the squad ID.
                if (m_script_version >= 7)
                {
                    m_squad_id = packet.r_sz();
                }

                if (m_script_version >= 8)
                {
                    m_sim_forced_online = packet.r_bool();
                }
            }
            else if (m_version == 118)
            {
                if (m_script_version >= 3)
                {
                    m_job_online = packet.r_u8();

                    if (m_job_online > 2)
                        packet.skip_sz();
                }

                if (m_script_version >= 5)
                {
                    m_was_in_smart_terrain = packet.r_bool();
                }

                if (m_script_version >= 6)
                {
                    m_death_dropped = packet.r_bool();
                }
            }
            else if (m_version == 101)
            {

                if (m_script_version >= 3)
                {
                    m_job_online = packet.r_u8();

                    if (m_job_online > 2)
                        packet.skip_sz();
                }

                if (m_script_version >= 5)
                {
                    m_was_in_smart_terrain = packet.r_bool();
                }

                if (m_script_version >= 6)
                {
                    m_death_dropped = packet.r_bool();
                }
            }
        }
    }
}
