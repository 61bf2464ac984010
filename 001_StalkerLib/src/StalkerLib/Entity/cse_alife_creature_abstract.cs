/*
 * Reads the fields common to creatures after the visual-object base has consumed its part of the
 * packet. These are the team, squad and group bytes, health, visual data for old versions, the
 * dynamic restriction ID lists, the killer ID and the death time, each gated by the object
 * version. The torso rotation is not read but copied from the inherited angle.
 */
using System;
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_creature_abstract : cse_alife_dynamic_object_visual
    {
        protected byte m_s_team, m_s_squad, m_s_group;
        protected float m_health;
        private uint m_timestamp;
        private byte m_flags;
        private float m_o_model;
        private Rotation m_o_torso;
        private ushort[] m_dynamic_out_restrictions;
        private ushort[] m_dynamic_in_restrictions;
        private ushort m_killer_id;
        private UInt64 m_game_death_time;

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            m_s_team = packet.r_u8();
            m_s_squad = packet.r_u8();
            m_s_group = packet.r_u8();

            if (m_version > 18)
                m_health = packet.r_float();

            // Older data is scaled by 0.01, so a stored 100 becomes 1.0. For versions up to 18
            // health is not read, and the scale applies to whatever value it already holds.
            if (m_version < 115)
                m_health *= 0.01f;

            if (m_version < 32)
                _visual.Read(packet, (int)m_version);

            if (m_version > 87)
            {
                uint dwCount = packet.r_u32();
                // The count is bounded by how many u16 values size could hold. For example, size
                // 40 allows at most 20, so a corrupt count throws before the array is allocated.
                if (dwCount > size / sizeof(ushort))
                    throw new InvalidDataException("Restriction count exceeds object data size");
                m_dynamic_out_restrictions = new ushort[dwCount];
                for (uint i = 0; i < dwCount; ++i)
                    m_dynamic_out_restrictions[i] = packet.r_u16();

                dwCount = packet.r_u32();
                if (dwCount > size / sizeof(ushort))
                    throw new InvalidDataException("Restriction count exceeds object data size");
                m_dynamic_in_restrictions = new ushort[dwCount];
                for (uint i = 0; i < dwCount; ++i)
                    m_dynamic_in_restrictions[i] = packet.r_u16();
            }

            if (m_version > 94)
                m_killer_id = packet.r_u16();

            m_o_torso.yaw = m_o_angle.Y;
            m_o_torso.pitch = m_o_angle.X;

            if (m_version > 115)
                m_game_death_time = packet.r_u64();

        }
    };
}
