/*
 * Reads one health float after the visual object data and writes it, under its own header line,
 * after the base export.
 */
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_object_breakable : cse_alife_dynamic_object_visual
    {
        private float m_health;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            m_health = packet.r_float();
        }

        public override void Export(StreamWriter w)
        {
            base.Export(w);
            // The blank line separates this section from the base output.
            w.WriteLine();
            w.WriteLine(";cse_alife_object_breakable properties");
            w.WriteLine("health = {0}", m_health);
        }
    }
}
