/*
 * Adds a single byte after the anomalous zone data and appends it to the export under its own
 * section header.
 */
using System.IO;

namespace StalkerLib.ScriptEntity
{
    class se_zone_anom : StalkerLib.Entity.cse_alife_anomalous_zone
    {
        byte last_spawn_time_saved;

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            last_spawn_time_saved = packet.r_u8();
        }

        public override void Export(StreamWriter w)
        {
            base.Export(w);
            w.WriteLine();
            w.WriteLine(";se_zone_anom properties");
            w.WriteLine("last_spawn_time_saved = {0}", last_spawn_time_saved);
         }
    }
}
