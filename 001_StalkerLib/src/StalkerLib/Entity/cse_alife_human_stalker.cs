/*
 * Adds a physics skeleton for versions above 67 to the human reader, then consumes one bool for
 * versions 91 to 110 without keeping it.
 */
namespace StalkerLib.Entity
{
    class cse_alife_human_stalker : cse_alife_human_abstract
    {
        cse_ph_skeleton _skeleton;
        string m_start_dialog;

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);
            if (m_version > 67)
            {
                _skeleton = new cse_ph_skeleton();
                _skeleton.STATE_Read(packet, size);
            }

            if ((m_version > 90) && (m_version < 111))
                packet.r_bool();
        }
    }
}
