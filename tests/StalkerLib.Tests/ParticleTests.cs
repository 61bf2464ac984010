using System.IO;
using Xunit;
using static StalkerLib.Tests.Bin;

namespace StalkerLib.Tests
{
    public class ParticleTests
    {
        /// <summary>
        /// Action type ids as they appear in the runtime and editor action lists.
        /// </summary>
        const uint Move = 12, KillOld = 10, SinkVelocity = 0x14, TargetColor = 0x17;

        static byte[] Epa(uint type, uint version, string name, bool enabled, byte[] rest)
        {
            // Enabled writes 3 and disabled writes 2; rest is the action's own bytes after the
            // flags.
            return Cat(U32(type, version), Sz(name), U32(enabled ? 3u : 2u), rest);
        }

        // An effect's chunks in the order PeDummyParticle.Save writes them.
        static byte[] Effect(string name, byte[] actions, byte[] editorActions)
        {
            return Cat(Chunk(1, U16(1)), Chunk(2, Sz(name)), Chunk(3, U32(100)), Chunk(4, actions),
                Chunk(7, Sz("particles\\add"), Sz("fx\\smoke")), Chunk(6, F32(0.5f, 0.25f), U32(1, 2, 3, 4, 5)),
                Chunk(0x24, editorActions));
        }

        /// <summary>
        /// 4 + 6 * 4 + 40 = 68 bytes.
        /// </summary>
        static readonly byte[] LineDomain = Cat(U32(1), F32(1, 2, 3, 4, 5, 6), new byte[40]);

        // A disabled Move in the editor only; SinkVelocity over a Line domain; TargetColor of editor version 1.
        static readonly byte[] EffectA = Effect("a",
            Cat(U32(2, SinkVelocity, 7, 8, 9), LineDomain, U32(TargetColor, 1, 2), F32(1, 2, 3, 4, 5, 6, 7)),
            Cat(U32(3), Epa(Move, 0, "move", false, new byte[0]), Epa(SinkVelocity, 0, "sink", true, new byte[42]),
                Epa(TargetColor, 1, "color", true, Cat(new byte[20], F32(0, 1)))));

        // TargetColor of editor version 0, then KillOld.
        static readonly byte[] EffectB = Effect("b",
            Cat(U32(2, TargetColor, 1, 2), F32(1, 2, 3, 4, 5), U32(KillOld, 1, 2), F32(9), U32(1)),
            Cat(U32(2), Epa(TargetColor, 0, "color", true, new byte[20]), Epa(KillOld, 0, "kill", true, new byte[5])));

        static readonly byte[] Group = Cat(Chunk(1, U16(3)), Chunk(2, Sz("g")), Chunk(3, U32(1), Sz("a")));

        /// <summary>
        /// Effects go under chunk 3 and groups under chunk 4, each numbered from 0, so Load lists
        /// "a", "b", then "g".
        /// </summary>
        internal static readonly byte[] ParticlesXr = Cat(Chunk(1, U16(1)),
            Chunk(3, Chunk(0, EffectA), Chunk(1, EffectB)), Chunk(4, Chunk(0, Group)));

        [Fact]
        public void Unpack_WritesTheVersionAndEachObjectsChunks()
        {
            string xr = File(ParticlesXr, "particles.xr");
            string dir = Path.GetDirectoryName(xr);

            Selmenex("-d", xr);

            Assert.Equal("version=1", System.IO.File.ReadAllText(Path.Combine(dir, "particles.ltx")).Trim());
            Assert.Equal(EffectA, System.IO.File.ReadAllBytes(Path.Combine(dir, "a.pe")));
            Assert.Equal(EffectB, System.IO.File.ReadAllBytes(Path.Combine(dir, "b.pe")));
            Assert.Equal(Group, System.IO.File.ReadAllBytes(Path.Combine(dir, "g.pg")));
        }

        [Fact]
        public void Pack_GivesBackTheUnpackedFile()
        {
            string xr = File(ParticlesXr, "particles.xr");

            Selmenex("-d", xr);
            Selmenex("-c", Path.ChangeExtension(xr, ".ltx"));

            // Packing writes beside the input with ".new" appended and leaves the original in
            // place.
            Assert.Equal(ParticlesXr, System.IO.File.ReadAllBytes(xr + ".new"));
        }

        [Fact]
        public void FewerThanTwoArguments_DoNothing()
        {
            // "-d" without a path must return quietly.
            Assert.Null(Record.Exception(() => Selmenex("-d")));
        }

        [Fact]
        public void Load_ReadsEffectsWithTheirActionsAndGroups()
        {
            DummyParticleLib lib = new DummyParticleLib();
            string path = File(ParticlesXr);
            lib.Load(path);

            Assert.Equal(1, lib.Version);
            Assert.Equal(new[] { "a", "b", "g" }, lib.Objects.ConvertAll(o => o.Name));
            PeDummyParticle a = Assert.IsType<PeDummyParticle>(lib.Objects[0]);
            Assert.Equal(1, a.Type);
            Assert.Equal(new[] { false, true, true }, System.Array.ConvertAll(a.EditorActions, e => e.Enabled));
            Assert.IsType<SinkVelocityParticleAction>(a.Actions[0]);
            Assert.IsType<TargetColorParticleAction>(a.Actions[1]);
            Assert.Equal(3, Assert.IsType<DummyParticle>(lib.Objects[2]).Type);
            // Load must release the file once it returns.
            AssertClosed(path);
        }

        [Fact]
        public void Save_WritesEachObjectBackAsItWasRead()
        {
            DummyParticleLib lib = new DummyParticleLib();
            lib.Load(File(ParticlesXr));

            foreach (DummyParticle p in lib.Objects)
            {
                byte[] saved = Saved(p.Save);
                // Body keeps the bytes as read, and Save must reproduce them exactly. Parsing a
                // saved effect again must give the same bytes.
                Assert.Equal(p.Body, saved);
                if (p is PeDummyParticle)
                    Assert.Equal(saved, Saved(new PeDummyParticle(new Reader(saved)).Save));
            }
        }

        [Fact]
        public void Merge_PutsTheSecondFilesObjectsInPlaceOrAfterTheFirstFiles()
        {
            // The new "b" replaces the old one in place, and "c" takes the next free index, 2. The
            // group "h" is appended after "g", even though the second file lists groups first.
            byte[] newB = Effect("b", U32(0), U32(0)), c = Effect("c", U32(0), U32(0));
            byte[] h = Cat(Chunk(1, U16(3)), Chunk(2, Sz("h")), Chunk(3, U32(1), Sz("c")));
            string xr = File(ParticlesXr);

            StalkerLib.ParticlesLib.ParticlesLib.Merge(xr, File(Cat(Chunk(1, U16(1)),
                Chunk(4, Chunk(0, h)), Chunk(3, Chunk(0, newB), Chunk(1, c)))));

            Assert.Equal(Cat(Chunk(1, U16(1)), Chunk(3, Chunk(0, EffectA), Chunk(1, newB), Chunk(2, c)),
                Chunk(4, Chunk(0, Group), Chunk(1, h))), System.IO.File.ReadAllBytes(xr));
        }

        [Fact]
        public void RuntimeActions_TakeTheVersionOfTheirOwnEnabledEditorAction()
        {
            // The disabled Move has no runtime entry. So the seven floats after the first
            // TargetColor must come from "v1", and the five floats after the second from "v0".
            byte[] effect = Effect("c",
                Cat(U32(3, Move, 1, 2), U32(TargetColor, 1, 2), F32(1, 2, 3, 4, 5, 6, 7), U32(TargetColor, 1, 2), F32(1, 2, 3, 4, 5)),
                Cat(U32(4), Epa(Move, 0, "off", false, new byte[0]), Epa(Move, 0, "move", true, new byte[0]),
                    Epa(TargetColor, 1, "v1", true, Cat(new byte[20], F32(0, 1))), Epa(TargetColor, 0, "v0", true, new byte[20])));

            PeDummyParticle p = new PeDummyParticle(new Reader(effect));

            Assert.Equal(3, p.Actions.Length);
            Assert.Equal(effect, Saved(p.Save));
        }

        [Fact]
        public void RuntimeActions_WithoutEditorActions_AreReadInOrder()
        {
            // With no 0x24 chunk, TargetColor is read with five floats.
            byte[] effect = Cat(Chunk(1, U16(1)), Chunk(2, Sz("d")), Chunk(3, U32(100)),
                Chunk(4, U32(2, Move, 1, 2), U32(TargetColor, 1, 2), F32(1, 2, 3, 4, 5)));

            PeDummyParticle p = new PeDummyParticle(new Reader(effect));

            Assert.IsType<TargetColorParticleAction>(p.Actions[1]);
            Assert.Equal(effect, Saved(p.Save));
        }

        [Fact]
        public void ChunkedFile_OpensNestedChunksAndGivesNullAtTheEnd()
        {
            // Every chunk header is 8 bytes, so chunk 3 ends at 8 + 2 * (8 + 4) = 32.
            string path = File(Cat(Chunk(3, Chunk(0, U32(5)), Chunk(1, U32(6))), Chunk(4, U16(7))));

            using (ChunkedFile f = new ChunkedFile(path))
            {
                Chunk outer = f.OpenChunk();
                Assert.Equal(3u, outer.Index);
                Assert.Equal(0u, f.OpenChunk().Index);
                f.CloseChunk();
                Chunk inner = f.OpenChunk();
                Assert.Equal(6u, inner.Reader.r_u32());
                // A repeated Close must not throw or move the reader, since CloseChunk still has
                // to end at 32.
                inner.Close();
                inner.Close(false);
                f.CloseChunk();
                Assert.Equal(32, f.Reader.BaseStream.Position);
                Assert.Equal(7, f.OpenChunk().Reader.r_u16());
                f.CloseChunk();
                Assert.Null(f.OpenChunk());
            }
        }
    }
}
