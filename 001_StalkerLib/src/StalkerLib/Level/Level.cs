/*
 * Reads a level's chunked "level" file and takes the compiler version and quality from its header,
 * plus the texture name list. The spatial chunk is walked two levels deep and its contents are
 * consumed without being kept.
 */
using System;

namespace StalkerLib.Level {
	public class Level {
		private enum ChunkId {
			FSL_HEADER = 0x1,
			FSL10_TEXTURES = 0x2,
			FSL10_SPATIAL = 0x3
		}
		ushort XrlcVersion;
		ushort XrlcQuality;
		string[] shaders;
		string[] textures;

		public Level(string levelPath) {
			using ChunkedFile file = new ChunkedFile(levelPath+"level");

			while(true) {
				Chunk c = file.OpenChunk();
				
				if(c == null) break;
				switch((ChunkId)c.Index) {
					case ChunkId.FSL_HEADER:
						this.XrlcVersion = c.Reader.r_u16();
						this.XrlcQuality = c.Reader.r_u16();
						// After the two 16-bit values, the remaining Size - 4 header bytes are
						// skipped.
						c.Reader.r_bytes((int)c.Size - 4);
						break;
					case ChunkId.FSL10_TEXTURES:
						uint count = c.Reader.r_u32();
						this.textures = new string[count];
						for(int i = 0; i < this.textures.Length; i++) {
							this.textures[i] = c.Reader.r_sz(); //texture
						}
						break;
					case ChunkId.FSL10_SPATIAL:
						this.ReadSpatial(c.Reader);
						break;
				}
				file.CloseChunk();
			}
		}

		void ReadSpatial(Reader r) {
			Chunk c;
			while((c=r.open_chunk()) != null) {
				this.ReadSpatialChunk(c.Reader);
				// Each nested chunk is moved to its end before it is closed, so the outer reader
				// resumes after it whatever was read.
				c.Reader.seek_to_end();
				c.Close();
			}
		}

		void ReadSpatialChunk(Reader r) {
			Chunk c;
			while((c = r.open_chunk()) != null) {
				if(c.Index == 1) {
					c.Reader.r_u32();
				}
				c.Reader.seek_to_end();
				c.Close();
			}
		}
	}
}
