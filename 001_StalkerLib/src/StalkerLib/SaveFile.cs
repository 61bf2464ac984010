/*
 * Loads a compressed game save, decompresses it through the native xrCore library and walks its
 * chunks. The constructor reads a 12-byte header (signature, version, decompressed size) and
 * treats the rest of the file as the compressed payload. It expands the payload into a buffer of
 * the stated size, wraps that buffer in a ChunkedFile read with code page 1251, and writes the raw
 * bytes beside the save. Read must then be called to iterate the top-level chunks, printing each
 * one and handing the shared reader to a per-type method. Those methods consume fields straight
 * from that reader in exact file order; only ReadObjects keeps its results, in _objs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace StalkerLib
{
    public class SaveFile
    {
        /// <summary>
        /// _f is created in the constructor and used by Read and ReadSpawn. Its Reader is the
        /// stream that every Read* method consumes.
        /// </summary>
        ChunkedFile _f;
        /// <summary>
        /// Filled by ReadObjects; it stays null until Read meets an object chunk.
        /// </summary>
        public List<GenericEntity> _objs;

        public SaveFile(string savFile, string gameDir)
        {
            using (BinaryReader fs = new BinaryReader(File.Open(savFile, FileMode.Open, FileAccess.Read)) )
            {
                UInt32 sign = fs.ReadUInt32();       // signature
                UInt32 version = fs.ReadUInt32();    // version
                // decomp_sz sets the size of the output buffer handed to the decompressor.
                UInt32 decomp_sz = fs.ReadUInt32();
                byte[] decomp = new byte[decomp_sz];

                // Everything after the 12 header bytes is the compressed payload. Convert.ToUInt32
                // and Convert.ToInt32 throw OverflowException, rather than wrapping, if the length
                // does not fit.
                UInt32 sz = Convert.ToUInt32(fs.BaseStream.Length - fs.BaseStream.Position);
                byte[] comp = fs.ReadBytes(Convert.ToInt32(sz));
                // The directory (gameDir, or GameInfo.Dir when gameDir is null) is concatenated
                // without a separator, so it must end with a backslash for the bin subfolder to be
                // found.
                string libpath = (gameDir ?? GameInfo.Dir) + "bin\\xrCore.dll";
                string currDir = Environment.CurrentDirectory;
                // The working directory is switched to the library's folder only for the load and
                // then restored. The current directory is one of the places Windows searches for a
                // library's own dependencies.
                Environment.CurrentDirectory = Path.GetDirectoryName(libpath);
                xrCore.LoadLibrary(libpath);
                Environment.CurrentDirectory = currDir;

                xrCore.GetLastError();
                // RtcDecompress writes the expanded bytes into decomp, whose length decomp_sz came
                // from the save header.
                UInt32 dec = xrCore.RtcDecompress(decomp, decomp_sz, comp, sz);
                // Code page 1251 is single-byte, so BinaryReader.ReadChar consumes exactly one
                // byte per character. The NUL-terminated string loops in ReadRegistry rely on
                // that.
                _f = new ChunkedFile(new BinaryReader(new MemoryStream(decomp), Encoding.GetEncoding(1251)));

                // The decompressed image is written as a sibling file with a .bin extension, e.g.
                // a.sav gives a.bin. File.Create overwrites any existing file of that name.
                using (BinaryWriter t = new BinaryWriter(File.Create(Path.ChangeExtension(savFile, ".bin"))))
                {
                    t.Write(decomp, 0, decomp.Length);
                }
            }
        }

        /// <summary>
        /// Must be called after construction. It returns when OpenChunk reports no more chunks, and
        /// each handler runs between the matching OpenChunk and CloseChunk calls.
        /// </summary>
        public void Read()
        {
            for (;;)
            {
                Chunk c = _f.OpenChunk();
                if (c == null)
                    return;
                // Output reads index:name and size, e.g. "chunk 9:REGISTRY_CHUNK_DATA size 120".
                // An index missing from ChunkType prints as its number, and such chunks go through
                // the switch without being read.
                Console.WriteLine("chunk {2}:{0} size {1}", ((ChunkType)c.Index).ToString(), c.Size, c.Index);
                switch ((ChunkType)c.Index)
                {
                    case ChunkType.ALIFE_CHUNK_DATA:
                        ReadAlife(_f.Reader);
                        break;
                    case ChunkType.GAME_TIME_CHUNK_DATA:
                        ReadTime(_f.Reader);
                        break;
                    case ChunkType.OBJECT_CHUNK_DATA:
                        ReadObjects(_f.Reader);
                        break;
                    case ChunkType.REGISTRY_CHUNK_DATA:
                        ReadRegistry(_f.Reader);
                        break;
                    case ChunkType.SPAWN_CHUNK_DATA:
                        var pos = _f.Reader.BaseStream.Position;
                        ReadSpawn(_f.Reader);
                        break;
                }
                _f.CloseChunk();
            }
        }

        /// <summary>
        /// Opens and closes the header sub-chunk. Then it opens the data sub-chunk and the first
        /// chunk inside it, closing them innermost first. Every OpenChunk here has a matching
        /// CloseChunk.
        /// </summary>
        private void ReadSpawn(BinaryReader r)
        {
            Chunk cHeader, cData, cEntity;
            cHeader = _f.OpenChunk();
            _f.CloseChunk();
            cData = _f.OpenChunk();
            cEntity = _f.OpenChunk();
            _f.CloseChunk();
            _f.CloseChunk();
        }

        /// <summary>
        /// Steps the reader through the registry chunk section by section. There are no length
        /// prefixes to skip by, so each section must be read in full and in this order for the next
        /// one to line up. Most sections are a u32 group count, then per group a u16 tag and a u32
        /// entry count followed by the entries. For example, count 1, a tag, entry count 2, then
        /// two entries. Each string is NUL-terminated, built up in s and replaced by the next
        /// string.
        /// </summary>
        private void ReadRegistry(BinaryReader r)
        {
            string s;
            // First section: event groups, where each entry is an event ID string followed by a
            // 64-bit time.
            uint i = r.ReadUInt32();
            for (;i > 0; --i )
            {
                r.ReadUInt16(); // event type

                uint j = r.ReadUInt32();
                for (; j > 0; --j)
                {
                    // event ID
                    s = "";
                    for (;;)
                    {
                        // Reading stops at the NUL, which is not appended to s. If a terminator is
                        // missing, ReadChar throws EndOfStreamException at the end of the stream.
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }
                    r.ReadUInt64(); // time
                }
            }
            // Second section: per group a u16 tag, then a list of (u16, u32 object ID) pairs, then
            // a list of object ID pairs. No strings occur here.
            i = r.ReadUInt32();
            for (; i > 0; --i)
            {
                r.ReadUInt16();

                uint j = r.ReadUInt32();
                for (; j > 0; --j)
                {
                    r.ReadUInt16();
                    r.ReadUInt32(); // ObjectID
                }
                j = r.ReadUInt32();
                for (; j > 0; --j)
                {
                    r.ReadUInt32(); // ObjectID1
                    r.ReadUInt32(); // ObjectID2
                }
            }
            // The first u32 is read and then overwritten by the second. Only the second value
            // counts the groups of the next section.
            i = r.ReadUInt32();
            i = r.ReadUInt32();
            for (; i > 0; --i)
            {
                r.ReadUInt16();

                // Each entry here is a u64, an event ID string, one byte and a u32.
                for (uint j = r.ReadUInt32(); j > 0; --j)
                {
                    r.ReadUInt64();
                    s = "";
                    for (; ; ) // event ID
                    {
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }
                    r.ReadByte();
                    r.ReadUInt32();
                }
            }
            // Each entry holds two strings: a u32, a news ID, a u64, a sender, then two u64
            // values.
            i = r.ReadUInt32();
            for (; i > 0; --i)
            {
                r.ReadUInt16();

                for (uint j = r.ReadUInt32(); j > 0; --j)
                {
                    r.ReadUInt32();
                    s = "";
                    for (; ; ) // news ID
                    {
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }
                    r.ReadUInt64();
                    s = "";
                    for (; ; ) // sender
                    {
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }
                    r.ReadUInt64();
                    r.ReadUInt64();
                }
            }
            // A flat list with no group tag: each entry is a string followed by a u32.
            i = r.ReadUInt32();
            for (; i > 0; --i)
            {
                s = "";
                for (;;) // actor/global_info/news/...
                {
                    var b = r.ReadChar();
                    if (b == 0)
                        break;
                    s += b;
                }
                r.ReadUInt32();
            }
            // Each entry here is a u16, a string, a byte, a u16, a string and a u32.
            i = r.ReadUInt32();
            for (; i > 0; --i) // something strange...
            {
                r.ReadUInt16(); // 1?

                for (uint j = r.ReadUInt32(); j > 0; --j)
                {
                    r.ReadUInt16(); // 1?
                    s = "";
                    for (;;) // object/goodwill/...
                    {
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }

                    r.ReadByte();
                    r.ReadUInt16(); // 0xFFFF
                    s = "";
                    for (;;) // name?
                    {
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }
                    r.ReadUInt32();
                }
            }

            // The deepest section. Each entry is a string, three u64 values and a string. A
            // counted list of sub-entries follows, each holding fixed fields, several strings and
            // counted string lists.
            i = r.ReadUInt32();
            for (; i > 0; --i) // 2 1
            {
                r.ReadUInt16();

                for (uint j = r.ReadUInt32(); j > 0; --j)
                {
                    s = "";
                    for (;;) // [general]
                    {
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }
                    r.ReadUInt64();
                    r.ReadUInt64();
                    r.ReadUInt64();
                    s = "";
                    for (;;) // text?
                    {
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }
                    for (uint k = r.ReadUInt32(); k > 0; --k)
                    {
                        r.ReadUInt32(); // 1
                        r.ReadUInt32(); // 1
                        s = "";
                        for (;;) // [general]
                        {
                            var b = r.ReadChar();
                            if (b == 0)
                                break;
                            s += b;
                        }
                        s = "";
                        for (;;) // something?
                        {
                            var b = r.ReadChar();
                            if (b == 0)
                                break;
                            s += b;
                        }
                        r.ReadUInt16(); // 0
                        r.ReadUInt32();
                        byte b1 = r.ReadByte();
                        s = "";
                        for (;;) // preset
                        {
                            var b = r.ReadChar();
                            if (b == 0)
                                break;
                            s += b;
                        }
                        s = "";
                        for (;;) // message
                        {
                            var b = r.ReadChar();
                            if (b == 0)
                                break;
                            s += b;
                        }
                        r.ReadUInt64();
                        r.ReadUInt64();
                        s = "";
                        for (;;) // pch_script?
                        {
                            var b = r.ReadChar();
                            if (b == 0)
                                break;
                            s += b;
                        }
                        for (uint l = r.ReadUInt32(); l > 0; --l)
                        {
                            s = "";
                            for (;;) // pch_script
                            {
                                var b = r.ReadChar();
                                if (b == 0)
                                    break;
                                s += b;
                            }
                        }
                        for (uint l = r.ReadUInt32(); l > 0; --l)
                        {
                            s = "";
                            for (;;) // pch_script?
                            {
                                var b = r.ReadChar();
                                if (b == 0)
                                    break;
                                s += b;
                            }
                        }
                        for (uint l = r.ReadUInt32(); l > 0; --l)
                        {
                            s = "";
                            for (;;) // selector name
                            {
                                var b = r.ReadChar();
                                if (b == 0)
                                    break;
                                s += b;
                            }
                        }
                        for (uint l = r.ReadUInt32(); l > 0; --l)
                        {
                            s = "";
                            for (;;) // someform name
                            {
                                var b = r.ReadChar();
                                if (b == 0)
                                    break;
                                s += b;
                            }
                        }
                        // A nonzero byte here means four more counted string lists follow. With
                        // zero, the sub-entry ends right after this byte.
                        b1 = r.ReadByte();
                        if (b1 != 0)
                        {
                            for (uint l = r.ReadUInt32(); l > 0; --l)
                            {
                                s = "";
                                for (;;) // thm_name
                                {
                                    var b = r.ReadChar();
                                    if (b == 0)
                                        break;
                                    s += b;
                                }
                            }
                            for (uint l = r.ReadUInt32(); l > 0; --l)
                            {
                                s = "";
                                for (;;) // shader_name
                                {
                                    var b = r.ReadChar();
                                    if (b == 0)
                                        break;
                                    s += b;
                                }
                            }
                            for (uint l = r.ReadUInt32(); l > 0; --l)
                            {
                                s = "";
                                for (;;) // snd_dir
                                {
                                    var b = r.ReadChar();
                                    if (b == 0)
                                        break;
                                    s += b;
                                }
                            }
                            for (uint l = r.ReadUInt32(); l > 0; --l)
                            {
                                s = "";
                                for (;;) // stexture
                                {
                                    var b = r.ReadChar();
                                    if (b == 0)
                                        break;
                                    s += b;
                                }
                            }
                        }
                    }
                }
            }
            // After the last group come one standalone string and a u16, then the final section.
            s = "";
            for (;;) //__news?
            {
                var b = r.ReadChar();
                if (b == 0)
                    break;
                s += b;
            }

            r.ReadUInt16(); //0

            // The final section nests three counts. Groups contain entries, and each entry holds a
            // counted list of (string, u32, u32, string) records followed by one more string.
            i = r.ReadUInt32();
            for (; i > 0; --i)
            {
                r.ReadUInt16(); //1
                for (uint j = r.ReadUInt32(); j > 0; --j)
                {
                    for (uint k = r.ReadUInt32(); k > 0; --k)
                    {
                        s = "";
                        for (;;) //something
                        {
                            var b = r.ReadChar();
                            if (b == 0)
                                break;
                            s += b;
                        }
                        r.ReadUInt32(); //0 || 2
                        r.ReadUInt32(); //1
                        s = "";
                        for (;;) // something2
                        {
                            var b = r.ReadChar();
                            if (b == 0)
                                break;
                            s += b;
                        }
                    }
                    s = "";
                    for (;;) // something3
                    {
                        var b = r.ReadChar();
                        if (b == 0)
                            break;
                        s += b;
                    }
                }
            }
        }

        /// <summary>
        /// The game time is a u64, followed by the current and previous time speeds as floats. All
        /// three stay in locals.
        /// </summary>
        private void ReadTime(BinaryReader r)
        {
            UInt64 time = r.ReadUInt64();
            float speed = r.ReadSingle();
            float prev_speed = r.ReadSingle();
        }

        /// <summary>
        /// Reads only the leading object count of the ALIFE chunk, into a local.
        /// </summary>
        private void ReadAlife(BinaryReader r)
        {
            uint obj_count = r.ReadUInt32();
        }

        /// <summary>
        /// The loop steps i by 2, so half the stored count is read. For example, c = 6 reads three
        /// objects (i = 0, 2, 4), and c = 5 also reads three. Each call replaces _objs with a new
        /// list sized to c / 2.
        /// </summary>
        private void ReadObjects(BinaryReader r)
        {
            uint c = r.ReadUInt32();
            _objs = new List<GenericEntity>((int)c / 2);
            for (int i = 0; i < c; i += 2)
                ReadObject(r);
        }

        /// <summary>
        /// Each object is two length-prefixed blocks: a u16 byte count and that many bytes for the
        /// header, then the same for the data. ReadBytes returns fewer bytes than asked if the
        /// stream ends early.
        /// </summary>
        private void ReadObject(BinaryReader r)
        {
            var hdr = r.ReadBytes(r.ReadUInt16());
            var data = r.ReadBytes(r.ReadUInt16());
            GenericEntity e = new GenericEntity(hdr, data);
            _objs.Add(e);
        }

        /// <summary>
        /// These are the chunk indexes that Read switches on. SPAWN_CHUNK_DATA is 1 even though it
        /// is listed last.
        /// </summary>
        enum ChunkType
        {
            ALIFE_CHUNK_DATA = 0,
            OBJECT_CHUNK_DATA = 2,
            GAME_TIME_CHUNK_DATA = 5,
            REGISTRY_CHUNK_DATA = 9,
            SPAWN_CHUNK_DATA = 1,
        }
    }
}
