/*
 * Reads a document item's text string after the item data; versions below 98 instead hold a u16
 * that is dropped, leaving m_doc null.
 */
namespace StalkerLib.Entity
{
    class cse_alife_item_document : cse_alife_item
    {
        string m_doc;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            if (m_version < 98)
            {
                packet.r_u16();
                return;
            }
            m_doc = packet.r_sz();
        }
    }
}
