/*
 * Loads a chunked particle library file into one flat list. It reads top-level chunks in a loop:
 * the version chunk sets Version, and each nested sub-chunk of the effects and groups chunks
 * becomes one list entry. Effects are parsed as PeDummyParticle and groups as the base
 * DummyParticle.
 */
using System;
using System.Collections.Generic;


namespace StalkerLib
{
	public class DummyParticleLib
	{
		enum ChunkId {
			Version = 1,
			Effects = 3,
			Groups  = 4
		};

		public ushort Version;

		public List<DummyParticle> Objects;

		public void Load(string fileName)
		{
			using ChunkedFile f =  new ChunkedFile(fileName);
			Objects = new List<DummyParticle>();

			Chunk c;
			while ((c = f.OpenChunk()) != null)
			{
				switch ((ChunkId) c.Index)
				{
					case ChunkId.Version:
						Version = c.Reader.r_u16();
						break;
					case ChunkId.Effects:
						// The container's end is the current stream position plus its size, so
						// sub-chunks are read until the stream reaches that end.
						long End = f.Reader.BaseStream.Position + c.Size;
						while (f.Reader.BaseStream.Position < End)
						{
							c = f.OpenChunk();

							DummyParticle part = new PeDummyParticle(c.Reader);
							Objects.Add(part);

							f.CloseChunk();
						}
						break;
					case ChunkId.Groups:
						End = f.Reader.BaseStream.Position + c.Size;

						while (f.Reader.BaseStream.Position < End)
						{
							c = f.OpenChunk();
							DummyParticle part = new DummyParticle(c.Reader);

							Objects.Add(part);
							f.CloseChunk();
						}

						break;
				}
				f.CloseChunk();
			}
		}
	}
}
