/*
 * Reads a zone's power and timing fields after the space-restrictor data and exports them as key =
 * value lines. The stream order is fixed: max power always, then attenuation and period below 113,
 * anomaly type for 67 to 117, owner ID above 102, enabled and disabled times above 105, and start
 * time shift above 106.
 */
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_custom_zone : cse_alife_space_restrictor
    {
        private float m_max_power, m_attn;
        private uint m_owner_id;
        // additional parameters for anomaly respawn
        private uint m_enabled_time;
        private uint m_disabled_time;
        private uint m_start_time_shift;
        private uint m_period;
        protected uint m_tAnomalyType;


        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            m_max_power = packet.r_float();

            if (m_version < 113)
            {
                m_attn = packet.r_float();
                m_period = packet.r_u32();
            }

            // This field is protected. cse_alife_anomalous_zone fills it for versions 28 to 66,
            // below this range.
            if (m_version > 66 && m_version < 118)
                m_tAnomalyType = packet.r_u32();

            if (m_version > 102)
                m_owner_id = packet.r_u32();

            if (m_version > 105)
            {
                m_enabled_time = packet.r_u32();
                m_disabled_time = packet.r_u32();
            }

            if (m_version > 106)
                m_start_time_shift = packet.r_u32();
        }

        /// <summary>
        /// Prints every field whatever the version. Fields the version lacks print whatever they
        /// held, normally 0.
        /// </summary>
        public override void Export(StreamWriter w)
        {
            base.Export(w);
            w.WriteLine();
            w.WriteLine(";cse_alife_custom_zone properties");
            w.WriteLine("max_power = {0}", m_max_power);
            w.WriteLine("owner_id = {0}", m_owner_id);
            w.WriteLine("enabled_time = {0}", m_enabled_time);
            w.WriteLine("disabled_time = {0}", m_disabled_time);
            w.WriteLine("start_time_shift = {0}", m_start_time_shift);
            w.WriteLine("m_attn = {0}", m_attn);
            w.WriteLine("m_period = {0}", m_period);
            w.WriteLine("m_tAnomalyType = {0}", m_tAnomalyType);
        }
    }
}
