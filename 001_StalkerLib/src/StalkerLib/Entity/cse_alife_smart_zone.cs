/*
 * Reads a smart zone exactly as a space restrictor, adding no fields of its own.
 */
namespace StalkerLib.Entity
{
    class cse_alife_smart_zone : cse_alife_space_restrictor
    {
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
        }

    }
}
