/*
 * Reads a weapon's state after the item data: current and elapsed ammo counts, a state byte, then
 * addon flags, ammo type and one extra byte gated by versions above 40, 46 and 122.
 */
namespace StalkerLib.Entity
{
    class cse_alife_item_weapon : cse_alife_item
    {
        enum addon_status
        {
            ADDON_DISABLED  = 0,
            ADDON_PERMANENT = 1,
            ADDON_ATTACHABLE= 2
        }

        private addon_status m_scope;
        private addon_status m_silencer;
        private addon_status m_grenade_launcher;
        private byte m_flags;
        private byte m_state;
        private byte m_ammo_type;
        private ushort m_ammo_current;
        private ushort m_ammo_elapsed;
        private byte m_addon_flags;
        private byte m_zoom;

        private byte m_cs_unk1_u8;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            // Order matters: each value is read straight from the packet with no lengths or tags,
            // so a misplaced read shifts every later field.
            m_ammo_current = packet.r_u16();
            m_ammo_elapsed = packet.r_u16();
            m_state = packet.r_u8();

            if (m_version > 40)
                this.m_addon_flags = packet.r_u8();

            if (m_version > 46)
                this.m_ammo_type = packet.r_u8();

            if (m_version > 122)
                this.m_cs_unk1_u8 = packet.r_u8();
        }

    }
}
