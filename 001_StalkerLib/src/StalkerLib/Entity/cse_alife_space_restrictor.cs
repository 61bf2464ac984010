/*
 * Reads a shape after the dynamic object data and, above version 74, a one-byte restrictor type,
 * and exports both.
 */
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_space_restrictor : cse_alife_dynamic_object
    {
        public const byte DEFAULT_RESTRICTOR_TYPE_NONE = 0;

        byte m_space_restrictor_type;
        cse_shape _shape;

        public override void STATE_Read(Packet packet, uint size)
        {
            base.STATE_Read(packet, size);

            _shape = new cse_shape();
            _shape.Read(packet);

            if (m_version > 74)
                m_space_restrictor_type = packet.r_u8();
        }

        /// <summary>
        /// _shape is created only in STATE_Read, so Export must run after it.
        /// </summary>
        public override void Export(StreamWriter w)
        {
            base.Export(w);
            _shape.Export(w);
            w.WriteLine();
            w.WriteLine(";cse_alife_space_restrictor properties");
            w.WriteLine("restrictor_type = {0}", m_space_restrictor_type);
        }

    }
}
