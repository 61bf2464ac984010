/*
 * Reads a car's saved state in order: base visual data, then a physics skeleton, an obsolete float
 * and a health value, each present only from certain format versions.
 */
namespace StalkerLib.Entity
{
    class cse_alife_car : cse_alife_dynamic_object_visual
    {
        private float m_health;
        private cse_ph_skeleton _skeleton;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            if (m_version > 65)
            {
                _skeleton = new cse_ph_skeleton();
                _skeleton.STATE_Read(packet, size);
            }

            if (m_version > 52 && m_version < 55)
                packet.r_float();

            if (m_version > 92)
                m_health = packet.r_float();

            // Health above 1 is scaled down, so 75 becomes 0.75, while values of 1 or less are
            // kept as read.
            if (m_health > 1)
                m_health *= 0.01f;
        }
    }
}
