/*
 * Reads only the base visual object data; the override adds no fields.
 */
namespace StalkerLib.Entity
{
    class cse_inventory_box : cse_alife_dynamic_object_visual
    {
        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
        }
    }
}
