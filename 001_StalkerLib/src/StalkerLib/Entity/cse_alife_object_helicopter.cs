/*
 * Reads a helicopter's state: base visual data, a motion block read in every version, a physics
 * skeleton from version 69, then startup animation and engine sound strings.
 */
namespace StalkerLib.Entity
{
    class cse_alife_helicopter : cse_alife_dynamic_object_visual
    {
        protected string m_engine_sound;
        private cse_motion _motion;
        private cse_ph_skeleton _skeleton;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            _motion = new cse_motion();
            _motion.Read(packet);

            if (m_version >= 69)
            {
                _skeleton = new cse_ph_skeleton();
                _skeleton.STATE_Read(packet, size);
            }

            _visual.m_startup_animation = packet.r_sz();
            m_engine_sound = packet.r_sz();
        }
    }
}
