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
			Name2 = 0x07,
			Name1 = 0x23
		}

		/// <summary>
		/// Версия
		/// </summary>
		public ushort Version;

		/// <summary>
		/// Имя частицы
		/// </summary>
		public string Name;

		public Particle(Reader r) {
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
					case ChunkId.Name1:
						string s = c.Reader.r_sz();
						string s2 = c.Reader.r_sz();
						uint ui1 = c.Reader.r_u32();
						uint ui2 = c.Reader.r_u32();
						break;
					case ChunkId.Name2:
						string s3 = c.Reader.r_sz();
						string s4 = c.Reader.r_sz();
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
			ChunkedFile f = new ChunkedFile(fileName);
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
						long end = f.Reader.BaseStream.Position + c.Size;
						int i = 0;
						while(f.Reader.BaseStream.Position < end) {
							c = f.OpenChunk();
							Particle p = new Particle(c.Reader);
							this.AddParticle(p);
							f.CloseChunk();
							i++;
						}
						break;
					}
					case ChunkId.ObjectsVer3: {
						long end = f.Reader.BaseStream.Position + c.Size;
						int i = 0;
						while(f.Reader.BaseStream.Position < end) {
							c = f.OpenChunk();
							Particle p = new Particle(c.Reader);
							this.AddParticle(p);
							f.CloseChunk();
							i++;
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
			this.Keys.Add(p.Name, index);
		}

		public void Export(string fileName) {
			StreamWriter w = new StreamWriter(new FileStream(fileName,FileMode.Create));
			w.WriteLine("version = {0}",this.Version);
			for(int i=0;i<this.Objects.Count;i++) {
				w.WriteLine();
				w.WriteLine("[{0}]",i);
				this.Objects[i].Export(w);
			}
			w.Close();
		}

		public static void Merge(string fileName1, string fileName2) {
			
		}
	}
}
