/*
 * Adds one bool, read for every version, to the monster base reader and keeps it in
 * under_smart_terrain.
 */
namespace StalkerLib.ScriptEntity
{
    class se_monster : StalkerLib.Entity.cse_alife_monster_base
    {
        bool under_smart_terrain;

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            under_smart_terrain = packet.r_bool();

        }
    }
}
