/*
 * Reads a trader entity's state from a spawn packet: the visual object base first, then the shared
 * trader block through a fresh cse_alife_trader_abstract, then trader-only data whose presence
 * depends on m_version. Every trader-only block requires m_version below 118, the Versions.SOC
 * value. For 118 and above the method stops after the shared block, and the three trader fields
 * keep their defaults. Reads are strictly sequential, so the order of these steps must match the
 * stream.
 */
using System;
using StalkerLib;

namespace StalkerLib.Entity
{
    class cse_alife_trader : cse_alife_dynamic_object_visual
    {
        private UInt32 m_tOrdID;
        private OrderedArtefact[] m_tpOrderedArtefacts;
        private SupplyData[] m_tSupplies;
        struct SupplyData
        {
            public string ItemSect;
            public UInt32 Count;
            public float MinProb;
            public float MaxProb;
        }
        private cse_alife_trader_abstract _trader;

        #region ISpawnable Members

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            // A new helper is built on every read, so trader data from an earlier read is not
            // kept.
            _trader = new cse_alife_trader_abstract();
            _trader.STATE_Read(packet, size, m_version);

            if (m_version > 35 && m_version < 118)
            {
                m_tOrdID = packet.r_u32();
            }
            // Nested layout: a count of ordered artefacts, each with a section, a total and its
            // own counted list of orders. For example, count 2 with inner counts 1 and 0 reads one
            // order record in total.
            if (m_version > 29 && m_version < 118)
            {
                UInt32 i, count;
                count = packet.r_u32();
                m_tpOrderedArtefacts = new OrderedArtefact[count];
                for (i = 0; i < m_tpOrderedArtefacts.Length; i++)
                {
                    m_tpOrderedArtefacts[i].Section = packet.r_sz();
                    m_tpOrderedArtefacts[i].TotalCount = packet.r_u32();
                    UInt32 j, count2;
                    count2 = packet.r_u32();
                    m_tpOrderedArtefacts[i].Orders = new ArtefactOrder[count2];
                    for (j = 0; j < m_tpOrderedArtefacts[i].Orders.Length; j++)
                    {
                        m_tpOrderedArtefacts[i].Orders[j].Section = packet.r_sz();
                        m_tpOrderedArtefacts[i].Orders[j].Count = packet.r_u32();
                        m_tpOrderedArtefacts[i].Orders[j].Price = packet.r_u32();
                    }
                }
            }
            // Each supply takes a string, a u32 and two floats; a count of zero leaves an empty
            // array.
            if (m_version > 30 && m_version < 118)
            {
                UInt32 i, count;
                count = packet.r_u32();
                m_tSupplies = new SupplyData[count];
                for (i = 0; i < m_tSupplies.Length; i++)
                {
                    m_tSupplies[i].ItemSect = packet.r_sz();
                    m_tSupplies[i].Count = packet.r_u32();
                    m_tSupplies[i].MinProb = packet.r_float();
                    m_tSupplies[i].MaxProb = packet.r_float();
                }
            }
        }

        #endregion

        struct ArtefactOrder
        {
            public string Section;
            public UInt32 Count;
            public UInt32 Price;
        }

        struct OrderedArtefact
        {
            public string Section;
            public UInt32 TotalCount;
            public ArtefactOrder[] Orders;
        }
    }
}
