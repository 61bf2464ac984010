/*
 * Loads a chunked spawn file into spawn entities and slot records. The constructor walks top-level
 * chunks and hands the spawns chunk to ReadAlife, which opens nested chunks down to one record per
 * entity. CreateObject collects that record's state and update byte blocks, and GenericEntity
 * reads its Section from the state bytes. Each opened chunk is closed before the next sibling is
 * opened, at every nesting level.
 */
using System;
using System.Collections.Generic;

namespace StalkerLib {
	public class GenericEntity {
		public byte[] State;
		public byte[] Update;
		public string Section;

		/// <summary>
		/// The state buffer starts with a 16-bit value that is skipped; the string after it becomes
		/// Section.
		/// </summary>
		public GenericEntity(byte[] state, byte[] update) {
			this.State = state;
			this.Update = update;
			Reader r = new Reader(state);
			r.r_u16();
			this.Section = r.r_sz();
		}
	}
	public class GameSpawn {
		const uint HeaderChunkId = 0x0;
		const uint SpawnsChunkId = 0x1;
		const uint AfSlotsChunkId = 0x2;
		const uint PathsChunkId = 0x3;

		AfSlot[] _afSlots;
		/// <summary>
		/// Recreated in ReadAlife, so a file with more than one spawns chunk keeps only the last
		/// one's entities.
		/// </summary>
		List<GenericEntity> _spawns;


		public GameSpawn(string fileName) {
			using(ChunkedFile f = new ChunkedFile(fileName)) {
				Chunk c;
				// Header and paths chunks are matched but skipped, and unknown indices fall
				// through; every chunk is closed either way.
				while((c=f.OpenChunk()) != null) {
					switch(c.Index) {
						case HeaderChunkId:
							break;
						case SpawnsChunkId:
							this.ReadAlife(c);
							break;
						case AfSlotsChunkId: {
							// The slot table is a 32-bit count followed by that many slot records
							// read back to back from the same reader.
							uint count = c.Reader.r_u32();
							this._afSlots = new AfSlot[count];
							for(int i = 0; i < count; i++) {
								this._afSlots[i] = new AfSlot(c.Reader);
							}
							break;
						}
						case PathsChunkId:
							break;
					}
					f.CloseChunk();
				}
			}
		}

		void ReadAlife(Chunk c) {
			this._spawns = new List<GenericEntity>();
			
			Chunk m;
			// Sub-chunk 0x1 holds the entity records, each in its own nested chunk; sub-chunk 0x2
			// is skipped.
			while((m = c.Reader.open_chunk()) != null) {
				switch(m.Index) {
					case 0x0:
						uint alives = m.Reader.r_u32();
						break;
					case 0x1: {
						Chunk r;
						while((r = m.Reader.open_chunk()) != null) {
							GenericEntity cse = this.ReadAlifeRecord(r);
							this._spawns.Add(cse);
							r.Close();
						}
						break;
					}
					case 0x2:
						break;
				}
				m.Close();
			}
		}

		/// <summary>
		/// Returns null when the record has no 0x1 sub-chunk; if there are several, the last one
		/// read is kept.
		/// </summary>
		GenericEntity ReadAlifeRecord(Chunk c) {
			GenericEntity ret = null;
			Chunk m;
			while((m = c.Reader.open_chunk()) != null) {
				switch(m.Index) {
					case 0x0: {
						ushort version = m.Reader.r_u16();
						break;
					}
					case 0x1: {
						ret = this.CreateObject(m.Reader);
						break;
					}
				}
				m.Close();
			}
			return ret;
		}

		GenericEntity CreateObject(Reader r) {
			byte[] stateData = null;
			byte[] updateData = null;

			Chunk m;
			while((m = r.open_chunk()) != null) {
				switch(m.Index) {
					case 0x0: {// STATE
						// Each block is a 16-bit length then that many bytes, e.g. length 0x0010
						// reads 16 bytes; a missing block stays null.
						int count = m.Reader.r_u16();
						stateData = m.Reader.r_bytes(count);
						break;
					}
					case 0x1: {// UPDATE
						int count = m.Reader.r_u16();
						updateData = m.Reader.r_bytes(count);
						break;
					}
				}
				m.Close();
			}
			return new GenericEntity(stateData, updateData);
		}
	}
}
