/*
 * Reads and exports a physics object. From version 64 the skeleton comes from its own block; in
 * older versions it is assembled from loose fields. Export needs STATE_Read to have run first,
 * since _skeleton is only created there.
 */
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_object_physic : cse_alife_dynamic_object_visual
    {
        protected uint m_type;
        protected float m_mass;
        protected string m_fixed_bones;
        protected byte m_num_items;

        private cse_ph_skeleton _skeleton;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            // Below version 14 no base data is read at all.
            if (m_version >= 14)
            {
                base.STATE_Read(packet, size);
                if (m_version < 32)
                    _visual.Read(packet, m_version);
            }

            if (m_version >= 64)
            {
                _skeleton = new cse_ph_skeleton();
                _skeleton.STATE_Read(packet, size);
            }

            m_type = packet.r_u32();
            m_mass = packet.r_float();

            if (m_version > 9)
                m_fixed_bones = packet.r_sz();

            // Startup animation exists only in versions 29 to 64.
            if (m_version > 28 && m_version < 65)
                _visual.m_startup_animation = packet.r_sz();

            // In the old layout, flags come from version 40 and the source id from 57, with saved
            // skeleton data only for versions 61 to 63 when the FL_SAVED_DATA bit is set.
            if (m_version < 64)
            {
                _skeleton = new cse_ph_skeleton();

                if (m_version > 39)
                    _skeleton.m_flags = packet.r_u8();

                if (m_version > 56)
                    _skeleton.m_source_id = packet.r_u16();

                if (m_version > 60 && (_skeleton.m_flags & (uint)StalkerLib.Entity.cse_ph_skeleton.FL_SAVED_DATA) != 0)
                    _skeleton.DataLoad(packet);
            }
        }

        public override void Export(StreamWriter w)
        {
            base.Export(w);
            _skeleton.Export(w);
            w.WriteLine();
            w.WriteLine(";cse_alife_object_physic properties");
            w.WriteLine("physic_type = {0}", m_type);
            w.WriteLine("mass = {0}", m_mass);
            w.WriteLine("fixed_bones = {0}", m_fixed_bones);
        }
    }
}
