/*
 * Reads the inventory part of an item's state, using the version number passed in by the caller
 * rather than one it holds itself.
 */
using System;

namespace StalkerLib.Entity
{
    class cse_alife_inventory_item
    {
        enum Flags
        {
            NO_POSITION	= 0x8000
        };

        private float m_condition;
        private uint m_timestamp;
        private UInt16 m_num_items;
        public ph_net_state m_state;
        private string[] m_upgrades;

        public virtual void STATE_Read(Packet packet, uint size, ushort version)
        {
            if (version > 52)
            {
                m_condition = packet.r_float();
            }
            //S.T.A.L.K.E.R.
            if (version > 123)
            {
                // Upgrades are a u32 count followed by that many strings; at version 123 or lower
                // m_upgrades stays null.
                uint cnt = packet.r_u32();
                m_upgrades = new string[cnt];
                for (int i = 0; i < m_upgrades.Length; i++)
                {
                    m_upgrades[i] = packet.r_sz();
                }
            }
        }
    }
}
