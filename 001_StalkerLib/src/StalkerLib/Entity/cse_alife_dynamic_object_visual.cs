/*
 * Adds a cse_visual part to the dynamic object: reading runs the base chain first, since its
 * fields precede the visual data in the packet, then lets the visual read only above version 31;
 * export appends the visual's lines after the base's.
 */
using System;
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_dynamic_object_visual : cse_alife_dynamic_object
    {
        protected cse_visual _visual;

        public cse_alife_dynamic_object_visual()
        {
            _visual = new cse_visual();
        }

        public override void STATE_Read(Packet packet, UInt32 size)
        {
            base.STATE_Read(packet, size);

            if (m_version > 31)
            {
                _visual.Read(packet, m_version);
            }
        }

        public override void Export(StreamWriter w)
        {
            base.Export(w);
            _visual.Export(w);
        }
    }
}
