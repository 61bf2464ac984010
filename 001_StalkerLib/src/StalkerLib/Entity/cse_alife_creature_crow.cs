/*
 * Reads a crow's saved state only when the version exceeds 20: then the base creature state, plus
 * a visual block for versions below 32.
 */
using StalkerLib;

namespace StalkerLib.Entity
{
    class cse_alife_creature_crow : cse_alife_creature_abstract
    {
        #region ISpawnable Members

        public override void STATE_Read(Packet packet, uint size)
        {
            if (m_version > 20)
            {
                base.STATE_Read(packet, size);
                if (m_version < 32)
                {
                    _visual.Read(packet, m_version);
                }
            }
        }
        #endregion
    }
}
