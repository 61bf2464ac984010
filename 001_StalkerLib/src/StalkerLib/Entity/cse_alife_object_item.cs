/*
 * Reads an item's state: base visual data, then the inventory block, whose physics state gets the
 * object's position copied in.
 */
namespace StalkerLib.Entity
{
    class cse_alife_item : cse_alife_dynamic_object_visual
    {
        cse_alife_inventory_item _inventory_item;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            // Binoculars below version 37 carry two u16 values and a signed byte that are dropped.
            if (m_clsid == "W_BINOC")
            {
                if (m_version < 37)
                {
                    packet.r_u16();
                    packet.r_u16();
                    packet.r_s8();
                }
            }

            _inventory_item = new cse_alife_inventory_item();
            _inventory_item.STATE_Read(packet, size, m_version);
            _inventory_item.m_state.position = m_o_position;
        }
    }
}
