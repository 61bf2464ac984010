/*
 * Appends a physics skeleton from version 68 and a special object ID from 109 to the monster
 * reader, in that order. se_monster builds on it.
 */
namespace StalkerLib.Entity
{
    class cse_alife_monster_base : cse_alife_monster_abstract
    {
        ushort m_spec_object_id;
        cse_ph_skeleton _skeleton;

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            if (m_version >= 68)
            {
                _skeleton = new cse_ph_skeleton();
                _skeleton.STATE_Read(packet, size);
            }

            if (m_version >= 109)
                m_spec_object_id = packet.r_u16();
        }
    }
}
