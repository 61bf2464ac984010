/*
 * Reads the trader fields shared by trader entities, each gated by the packet version the caller
 * passes in. Nothing is read at version 19 or below.
 */
using System;

namespace StalkerLib.Entity
{
    class cse_alife_trader_abstract
    {
        public const UInt32 FLAG_INFINITE_AMMO = 1;

        private UInt32 m_money;
        private uint m_trader_flags;
        private int m_community_index;
        private int m_reputation;
        private int m_rank;
        private string m_character_profile;
        private string m_specific_character;
        private string m_character_name;

        //STATE_READ static members
        public void STATE_Read(Packet packet, uint size, ushort version)
        {
            if (version > 19)
            {
                // Versions below 108 carry an extra u32 that is read and dropped to keep the
                // stream aligned.
                if (version < 108)
                    packet.r_u32();

                if (version > 62)
                    m_money = packet.r_u32();

                if (version > 75)
                {
                }

                this.m_specific_character = packet.r_sz();

                if (version > 77)
                    m_trader_flags = packet.r_u32();

                if (version > 81)
                {
                }

                // Fields are read in stream order, not threshold order: at version 90 this skips
                // the profile but still reads the community index, rank and reputation.
                if (version > 95)
                    m_character_profile = packet.r_sz();

                if (version > 85)
                    m_community_index = packet.r_s32();

                if (version > 86)
                {
                    m_rank = packet.r_s32();
                    m_reputation = packet.r_s32();
                }

                if (version > 104)
                    this.m_character_name = packet.r_sz();
            }
        }
    }
}
