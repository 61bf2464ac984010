/*
 * Reads and exports a climable object as a shape, with the base object data read only above
 * version 99.
 */
using System;
using System.IO;

namespace StalkerLib.Entity
{
    class cse_alife_object_climable : cse_alife_dynamic_object
    {
        private UInt16 m_flags;
        private cse_shape _shape;
        
        public cse_alife_object_climable()
        {
            // Created here so that STATE_Read and Export can use it in any version.
            _shape = new cse_shape();
        }

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            if (m_version > 99)
                base.STATE_Read(packet, size);

            _shape.Read(packet);
        }

        public override void Export(StreamWriter w)
        {
            base.Export(w);
            _shape.Export(w);
        }
    }
}
