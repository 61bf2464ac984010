/*
 * Reads a PDA item's original owner id and two character strings after the item data, each gated
 * by version.
 */
using System;

namespace StalkerLib.Entity
{
    class cse_alife_item_pda : cse_alife_item
    {
        private UInt16 m_original_owner;
        private string m_specific_character;
        private string m_info_portion;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            if (m_version > 58)
            {
                m_original_owner = packet.r_u16();
            }

            // Versions 90 to 97 hold two ints that are dropped and set both strings empty; at
            // version 89 or lower the strings stay null.
            if (m_version > 89)
            {
                if (m_version < 98)
                {
                    packet.r_s32();
                    packet.r_s32();
                    this.m_specific_character = "";
                    this.m_info_portion = "";
                }
                else
                {
                    m_specific_character = packet.r_sz();
                    m_info_portion = packet.r_sz();
                }
            }
        }
    }
}
