/*
 * Loads a chunked particle library into a list of Particle objects with a name index, and can
 * export the list as text or merge a second library into the first file. Load reads a version
 * chunk and two container chunks of per-particle sub-chunks. Each Particle keeps its raw bytes, so
 * Merge rewrites the file by copying bodies, not by encoding fields. Names must be unique within
 * one file, because each one is registered in a dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace StalkerLib.ParticlesLib {
	/// <summary>
	/// Описывает частицу
	/// </summary>
	public class Particle {

		/// <summary>
		/// Типы chunk'ов
		/// </summary>
		private enum ChunkId:uint {
			Version = 0x1,
			Name = 0x2,
			Sprite = 0x07,
			Info = 0x23
		}

		/// <summary>
		/// Версия
		/// </summary>
		public ushort Version;

		/// <summary>
		/// Имя частицы
		/// </summary>
		public string Name;

		/// <summary>
		/// Байты chunk'а частицы
		/// </summary>
		public byte[] Body;

		public Particle(Reader r) {
			long start = r.r_tell();
			// The whole chunk reader is copied into Body and rewound, so the sub-chunk scan below
			// reads the same bytes.
			this.Body = r.r_bytes((int)r.size());
			r.r_seek(start);
			Chunk c;
			while((c = r.open_chunk()) != null) {
				switch((ChunkId)c.Index) {
					case ChunkId.Version: {
						Version = c.Reader.r_u16();
						break;
					}
					case ChunkId.Name: {
						Name = c.Reader.r_sz();
						break;
					}
					// Info and Sprite values are read and discarded; any other sub-chunk is
					// skipped by its size.
					case ChunkId.Info:
						c.Reader.r_sz();
						c.Reader.r_sz();
						c.Reader.r_u32();
						c.Reader.r_u32();
						break;
					case ChunkId.Sprite:
						c.Reader.r_sz();
						c.Reader.r_sz();
						break;
					default: {
						c.Reader.r_bytes((int)c.Size);
						break;
					}
				}
				c.Close();
			}
		}

		public void Export(StreamWriter w) {
			w.WriteLine("version = {0}",Version);
			w.WriteLine("name = {0}",Name);
		}
	}

	public class ParticlesLib {

		private enum ChunkId {
			Version = 0x1,
			Objects = 0x3,
			ObjectsVer3 = 0x4
		}

		private ushort Version;
		public List<Particle> Objects;
		private Dictionary<string,int> Keys;

		public void Load(string fileName) {
			using ChunkedFile f = new ChunkedFile(fileName);
			this.Objects = new List<Particle>();
			this.Keys = new Dictionary<string,int>();
			while(true) {
				Chunk c = f.OpenChunk();
				if(c == null) break;
				switch((ChunkId)c.Index) {
					case ChunkId.Version: {
						this.Version = c.Reader.r_u16();
						break;
					}
					case ChunkId.Objects: {
						// The end offset is the position just after the container header plus the
						// container size; particle sub-chunks are opened until the file position
						// reaches it.
						long end = f.Reader.BaseStream.Position + c.Size;
						while(f.Reader.BaseStream.Position < end) {
							c = f.OpenChunk();
							Particle p = new Particle(c.Reader);
							this.AddParticle(p);
							f.CloseChunk();
						}
						break;
					}
					case ChunkId.ObjectsVer3: {
						long end = f.Reader.BaseStream.Position + c.Size;
						while(f.Reader.BaseStream.Position < end) {
							c = f.OpenChunk();
							Particle p = new Particle(c.Reader);
							this.AddParticle(p);
							f.CloseChunk();
						}
						break;
					}
				}
				f.CloseChunk();
			}
		}

		private void AddParticle(Particle p) {
			int index = this.Objects.Count;
			this.Objects.Add(p);
			// Dictionary.Add throws on a duplicate or null name, so two particles with the same
			// name make Load fail.
			this.Keys.Add(p.Name, index);
		}

		public void Export(string fileName) {
			using StreamWriter w = new StreamWriter(new FileStream(fileName,FileMode.Create));
			w.WriteLine("version = {0}",this.Version);
			for(int i=0;i<this.Objects.Count;i++) {
				w.WriteLine();
				w.WriteLine("[{0}]",i);
				this.Objects[i].Export(w);
			}
			w.Close();
		}

		public static void Merge(string fileName1, string fileName2) {
			ParticlesLib lib = new ParticlesLib();
			lib.Load(fileName1);
			ParticlesLib lib2 = new ParticlesLib();
			lib2.Load(fileName2);
			foreach(Particle p in lib2.Objects) {
				int index;
				// A name already in the first library is replaced in place and keeps its index; a
				// new name is appended and indexed.
				if(lib.Keys.TryGetValue(p.Name, out index)) lib.Objects[index] = p;
				else lib.AddParticle(p);
			}
			// The first file is overwritten with the merged set.
			using(BinaryWriter bw = new BinaryWriter(new FileStream(fileName1, FileMode.Create))) {
				Writer w = new Writer(bw);
				w.open_chunk((uint)ChunkId.Version);
				w.w_u16(lib.Version);
				w.close_chunk();
				// Particles are split by their own Version, 1 into Objects and 3 into ObjectsVer3;
				// a particle with any other version goes into neither.
				lib.SaveObjects(w, ChunkId.Objects, 1);
				lib.SaveObjects(w, ChunkId.ObjectsVer3, 3);
			}
		}

		private void SaveObjects(Writer w, ChunkId id, ushort version) {
			w.open_chunk((uint)id);
			uint i = 0;
			foreach(Particle p in this.Objects) {
				if(p.Version != version) continue;
				// Sub-chunk indices restart at 0 in each container and count only the particles
				// that are written.
				w.open_chunk(i++);
				w.w_bytes(p.Body);
				w.close_chunk();
			}
			w.close_chunk();
		}
	}
}
