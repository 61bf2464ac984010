/*
 * Keeps a particle definition's raw bytes so that it can be re-saved unchanged, and reads its name
 * and the value of its version chunk into Type.
 */
using System;

namespace StalkerLib {
	public class DummyParticle {
		const int PGD_CHUNK_VERSION		= 0x1;
		const int PGD_CHUNK_NAME		= 0x2;
		const int PGD_CHUNK_EFFECTS2	= 0x7;

		public string Name;
		public ushort Type;
		public byte[] Body;

		protected DummyParticle() { }

		public DummyParticle(Reader r) {
			long s = r.r_tell();
			// The whole chunk is copied and the reader is rewound, so the chunk scan reads the
			// same bytes and Save writes back exactly what was read.
			this.Body = r.r_bytes((int)r.size());
			r.r_seek(s);
			Chunk c;
			while((c = r.open_chunk()) != null) {
				switch(c.Index) {
					case PGD_CHUNK_VERSION: {
						this.Type = c.Reader.r_u16();
						break;
					}
					case PGD_CHUNK_NAME: {
						this.Name = c.Reader.r_sz();
						break;
					}
				}
				c.Reader.seek_to_end();
				c.Close();
			}
		}

		public virtual void Save(Writer w) {
			w.w_bytes(this.Body);
		}
	}
}
