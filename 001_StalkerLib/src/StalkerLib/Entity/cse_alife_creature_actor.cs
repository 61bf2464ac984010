/*
 * Reads the actor's state, choosing between two layouts by version. Below 21 it skips the
 * inherited reader and reads team, squad, group, health and visual directly. From 21 on it runs
 * the full base chain and then a trader block. Both layouts then read a physics skeleton above 91
 * and a holder ID above 88, in that order.
 */
namespace StalkerLib.Entity
{
    class cse_alife_creature_actor : cse_alife_creature_abstract
    {
        cse_alife_trader_abstract _trader;

        cse_ph_skeleton _skeleton;
        ushort m_state;
        FVector m_accel;
        FVector m_velocity;
        private float m_radiation;
        byte m_weapon;
        ushort m_holder_id;
        ushort m_num_items;

        public override void STATE_Read(Packet packet, uint size)
        {
            if (m_version < 21)
            {
                m_s_team = packet.r_u8();
                m_s_squad = packet.r_u8();
                m_s_group = packet.r_u8();
                if (m_version > 18)
                    m_health = packet.r_float();
                if (m_version >= 3)
                    _visual.Read(packet, (int)m_version);
            }
            else
            {
                base.STATE_Read(packet, size);
                _trader = new cse_alife_trader_abstract();
                // The trader block is read straight after the creature fields, using this object's
                // version.
                _trader.STATE_Read(packet, size, m_version);
                if (m_version < 32)
                    _visual.Read(packet, (int)m_version);
            }
            if (m_version > 91)
            {
                _skeleton = new cse_ph_skeleton();
                _skeleton.STATE_Read(packet, size);
            }

            if (m_version > 88)
                m_holder_id = packet.r_u16();

        }
    }
}
