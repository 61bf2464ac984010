/*
 * Reads a human's trader block, then the monster base chain, then version-gated lists. Only the
 * equipment and main weapon preference bytes are kept; the other lists are consumed and dropped.
 */
using System;
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_human_abstract : cse_alife_monster_abstract
    {
        cse_alife_trader_abstract _trader;

        byte[] m_equipment_preferences;
        byte[] m_main_weapon_preferences;

        public override void STATE_Read(Packet packet, uint size)
        {
            // The trader data precedes the inherited fields in the stream. This read uses
            // m_version before the base reader runs, so the version must already be set when
            // STATE_Read is called.
            _trader = new cse_alife_trader_abstract();
            _trader.STATE_Read(packet, size, m_version);

            base.STATE_Read(packet, size);
            if (m_version > 19)
            {
                UInt32 Temp32;
                // Below 110 a u32 count is followed by that many u32 values, all skipped. One more
                // u32 follows, and its value is dropped.
                if (m_version < 110)
                {
                    Temp32 = packet.r_u32();
                    while (Temp32 != 0)
                    {
                        packet.r_u32();
                        Temp32--;
                    }
                    Temp32 = packet.r_u32();
                }
                // From 36 on, versions below 110 add a string, and versions below 118 add another
                // counted u32 list. For example, a count of 3 skips 12 bytes.
                if (m_version > 35)
                {
                    if (m_version < 110)
                    {
                        packet.skip_sz();
                    }
                    if (m_version < 118)
                    {
                        Temp32 = packet.r_u32();
                        while (Temp32 != 0)
                        {
                            packet.r_u32();
                            Temp32--;
                        }
                    }
                }

                Temp32 = packet.r_u32();
                // Each preference count is capped at size before r_bytes, so a corrupt count
                // throws instead of requesting more bytes than the object holds.
                if (Temp32 > size)
                    throw new InvalidDataException("Preference count exceeds object data size");
                int Count = (int)Temp32;
                m_equipment_preferences = packet.r_bytes(Count);

                Temp32 = packet.r_u32();
                if (Temp32 > size)
                    throw new InvalidDataException("Preference count exceeds object data size");
                Count = (int)Temp32;
                m_main_weapon_preferences = packet.r_bytes(Count);
            }

            // Only versions 110 and 111 store the smart terrain ID here.
            // cse_alife_monster_abstract reads it from 112 on.
            if ((m_version >= 110) && (m_version < 112))
                m_smart_terrain_id = packet.r_u16();

        }
    }
}
