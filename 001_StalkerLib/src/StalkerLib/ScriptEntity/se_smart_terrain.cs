/*
 * Reads a smart terrain's script data after the smart zone fields. Versions 122 and up use one
 * layout, and older layouts apply only to exactly 118 and 101; any other version reads nothing
 * more. No value is kept, so the reads only advance the packet.
 */
using StalkerLib.Entity;

namespace StalkerLib.ScriptEntity
{
    class se_smart_terrain : cse_alife_smart_zone
    {
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            if (m_version >= 122)
            {
                // Markers are passed false on entry and true on exit. CCover_manager is nested
                // inside CCombat_manager, and both sit inside se_smart_terrain.
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "se_smart_terrain");
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "CCombat_manager");

                packet.r_bool(); //m_procces_logics;
                packet.skip_sz();
                packet.r_u16(); //m_task_time_start
                packet.skip_sz(); //m_last_attacked_squad_id;
                packet.r_bool(); //m_next_force_build_squads
                packet.r_u8(); //m_attacked_population
                packet.r_bool(); //m_start_attacked
                packet.r_u8(); //m_state

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "CCover_manager");

                packet.r_bool(); //m_next_force_build_squads
                packet.r_u8(); //m_attacked_population

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "CCover_manager");
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "CCombat_manager");

                packet.r_u8(); //m_squad_last_action_freq;
                packet.r_u8(); //m_squad_last_formation;

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "se_smart_terrain");

            }
            else
            {
                if (m_version == 118)
                {
                    // Version 118 stores two times, each 1 or 8 bytes depending on its year byte,
                    // then a bool.
                    Tools.r_ctime(packet);

                    Tools.r_ctime(packet);

                    if (packet.r_bool())
                        return;
                }
                else if (m_version == 101)
                {
                    // Version 101 brackets the two times with a flags byte before and a radius
                    // byte after.
                    packet.r_u8(); //flags
                    Tools.r_ctime(packet);
                    Tools.r_ctime(packet);

                    packet.r_u8(); //m_respawn_radius
                }
            }
        }
    }
}
