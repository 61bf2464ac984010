/*
 * Reads a u16 count after the full item state, so it must follow base.STATE_Read.
 */
namespace StalkerLib.Entity
{
    class cse_alife_item_ammo : cse_alife_item
    {
        private ushort m_elapsed;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            m_elapsed = packet.r_u16();
        }
    }
}
