/*
 * Reads the saved state of an anomalous zone on top of the custom-zone fields and writes it out as
 * key = value lines. STATE_Read first lets the base chain consume its part of the packet. It then
 * reads the zone's own fields under version gates, so byte order and version bounds together
 * decide what is read. Fields a version does not carry keep the constructor defaults or zero.
 * Export prints every field whatever the version, followed by the artefact list when one was read.
 */
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_anomalous_zone : cse_alife_custom_zone
    {
        float m_offline_interactive_radius;
        uint m_artefact_position_offset;
        ushort m_artefact_spawn_count;
        float m_birth_probability;
        ArtefactRespawnData[] m_Artefacts;
        float m_start_power;
        float m_min_start_power;
        float m_max_start_power;
        float m_power_artefact_factor;
        uint anom_unk_2215_8;

        /// <summary>
        /// Seeds four fields with fixed bit patterns turned into floats by Conv.IntToFloat.
        /// STATE_Read overwrites each one only when the version carries it: the radius survives for
        /// versions up to 21, and the three power values survive up to 78 or from 113 on.
        /// </summary>
        public cse_alife_anomalous_zone()
        {
            m_offline_interactive_radius = Conv.IntToFloat(0x41F00000);
            m_min_start_power = Conv.IntToFloat(0x42480000);
            m_max_start_power = Conv.IntToFloat(0x43160000);
            m_power_artefact_factor = Conv.IntToFloat(0x41200000);
        }

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            if (m_version > 21)
            {
                m_offline_interactive_radius = packet.r_float();
                // Versions 22 to 112 carry the birth probability and an inline artefact list: a
                // u16 count, then for each entry a string and a probability.
                if (m_version < 113)
                {
                    m_birth_probability = packet.r_float();
                    ushort ArtefactIDAmount = packet.r_u16();

                    m_Artefacts = new ArtefactRespawnData[(int)ArtefactIDAmount];
                    for (int i = 0; i < m_Artefacts.Length; ++i)
                    {
                        m_Artefacts[i].Artefact = packet.skip_sz();

                        // Above 26 the probability is a float. Older data stores a u32 that is
                        // converted numerically, so a stored 3 becomes 3.0f.
                        if (m_version > 26)
                            m_Artefacts[i].Prob = packet.r_float();
                        else
                            m_Artefacts[i].Prob = (float)packet.r_u32();
                    }
                }
            }

            if (m_version > 25)
            {
                m_artefact_spawn_count = packet.r_u16();
                m_artefact_position_offset = packet.r_u32();
            }

            // m_tAnomalyType is shared with cse_alife_custom_zone, which reads it for versions 67
            // to 117. The two ranges do not overlap, so at most one of them fills it.
            if (m_version > 27 && m_version < 67)
                m_tAnomalyType = packet.r_u32();

            if (m_version > 38 && m_version < 113)
                m_start_power = packet.r_float();

            if (m_version > 78 && m_version < 113)
            {
                m_min_start_power = packet.r_float();
                m_max_start_power = packet.r_float();
                m_power_artefact_factor = packet.r_float();
            }

            // Only version 102 has this extra u32.
            if (m_version == 102)
                anom_unk_2215_8 = packet.r_u32();
        }

        public override void Export(StreamWriter w)
        {
            base.Export(w);
            w.WriteLine();
            w.WriteLine(";cse_alife_anomalous_zone properties");

            w.WriteLine("offline_interactive_radius = {0}", m_offline_interactive_radius);
            w.WriteLine("artefact_spawn_count = {0}", m_artefact_spawn_count);
            w.WriteLine("artefact_position_offset = {0}", m_artefact_position_offset);
            w.WriteLine("m_birth_probability = {0}", m_birth_probability);
            w.WriteLine("m_start_power = {0}", m_start_power);
            w.WriteLine("m_min_start_power = {0}", m_min_start_power);
            w.WriteLine("m_max_start_power = {0}", m_max_start_power);
            w.WriteLine("m_power_artefact_factor = {0}", m_power_artefact_factor);
            w.WriteLine("anom_unk_2215_8 = {0}", anom_unk_2215_8);

            // m_Artefacts stays null for versions with no list, so this block is skipped then. An
            // empty list prints nothing either.
            if (m_Artefacts != null && m_Artefacts.Length > 0)
            {
                w.WriteLine("artefacts = {0}", m_Artefacts.Length);
                for (int i = 0; i < m_Artefacts.Length; ++i)
                {
                    w.WriteLine("artefact{0} = {1}, {2}", i, m_Artefacts[i].Artefact, m_Artefacts[i].Prob);
                }
            }

        }

        struct ArtefactRespawnData
        {
            public string Artefact;
            public float Prob;
        }
    }
}
