/*
 * Consumes the script-side actor data stored for versions 122 and up, after the regular actor
 * fields. Every value is read and thrown away, so the method only advances the packet. Its reads
 * must match the stored layout exactly, because one extra or missing read shifts all later fields.
 * The blocks are bracketed by set_save_marker calls, each name first passed with false and later
 * with true. Object collections nest inside a random task section, and two minigame sections nest
 * inside CMinigames.
 */
using StalkerLib.Entity;

namespace StalkerLib.ScriptEntity
{
    class se_actor : cse_alife_creature_actor
    {
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            if (m_version >= 122)
            {
                // The se_actor and CRandomTask names are passed false here and true later, in
                // reverse order.
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "se_actor");
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "CRandomTask");

                packet.r_u16(); // task id

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "object_collection");
                r_object_collection(packet);
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "object_collection");

                packet.r_u8(); // m_last_acceptable_priority
                packet.r_u16(); // last_target_task_id

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "CRandomTask");

                // A second object collection follows the random task block, with the same four-u16
                // layout.
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "object_collection");
                r_object_collection(packet);
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "object_collection");
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "CMinigames");

                packet.r_u16(); // m_active_minigame_name

                packet.skip_sz();
                packet.skip_sz();
                packet.skip_sz();

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "CMGCrowKiller");

                packet.r_u8(); // m_kill_count 
                packet.r_u16(); // m_spawned_count
                packet.r_bool(); // m_stage
                packet.r_u8(); // m_warfare
                packet.r_u32(); // m_unknown_time;
                packet.r_u16(); // m_message_time_delay
                packet.r_u16(); // m_message_time_count
                packet.r_u8(); // m_message_it
                packet.skip_sz();

                packet.r_u8(); // m_enemy_limit
                packet.r_u16();// m_question_time_delay
                packet.r_u16(); // m_question_time_count
                packet.r_u8(); // m_question_it
                packet.r_bool(); // m_quest_failed

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "CMGCrowKiller");

                packet.skip_sz();
                packet.skip_sz();
                packet.skip_sz();

                // The last skipped string in this section lies inside the CMGShooting markers. By
                // contrast, the three strings after CMGCrowKiller lie outside its markers.
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, false, "CMGShooting");

                packet.skip_sz();
                packet.skip_sz();
                packet.skip_sz();
                packet.skip_sz();
                packet.skip_sz();
                packet.skip_sz();
                packet.skip_sz();
                packet.r_u8(); //m_current_lesson
                packet.r_u16(); //m_current_lesson_time
                packet.r_u8(); //m_current_lesson_subject
                packet.r_u8(); //m_subject_prize
                packet.r_u8(); //m_subject_answer
                packet.r_u8(); //m_subject_count
                packet.r_u8(); //m_subject_question
                packet.r_u32(); //false
                packet.skip_sz();

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "CMGShooting");

                // CMinigames is passed true only after both minigame sections, and se_actor last,
                // mirroring the opening order.
                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "CMinigames");

                set_save_marker(packet, cse_abstract.esm_mode.SM_LOAD, true, "se_actor");
            }
        }
        /// <summary>
        /// Reads four u16 values, 8 bytes, and keeps none. Both collection blocks use it.
        /// </summary>
        void r_object_collection(Packet packet)
        {
            packet.r_u16(); //id
            packet.r_u16(); //ACTIVATED
            packet.r_u16(); //ACTIVATED
            packet.r_u16(); //ACTIVATED
        }
    }
}
