/*
 * Reads a chunked shader library into raw constants, named transform matrices, blenders and a name
 * list, and exports blenders as text. A blender is a fixed BlenderDesc header followed by a flat
 * stream of typed properties. PropertyFactory reads each type id and builds the matching Property
 * subclass. Every property that is not a section is attached to the most recent Section. Transform
 * properties look up their matrix while loading, so the MATRICES chunk has to be read before
 * BLENDERS.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace StalkerLib {
	public class BlenderDesc {
		public string Clsid;
		public string Name;
		public string Owner;
		public uint Time;
		public ushort Version;
		public ushort Reserved;

		public BlenderDesc(Reader r) {
			// r_s is given the widths 8, 128 and 32 for the three header strings.
			this.Clsid = r.r_s(8);
			this.Name = r.r_s(128);
			this.Owner = r.r_s(32);
			this.Time = r.r_u32();
			this.Version = r.r_u16();
			this.Reserved = r.r_u16();
		}
	}

	public class DummyBlender {
		public byte[] Body;
		public BlenderDesc Desc;
		List<Property> _props;


		public DummyBlender(Reader r, Dictionary<string, TransformMatrix> matrices) {

			long pos = r.r_tell();
			// Body copies the whole blender chunk and the reader is rewound, so the header and the
			// properties are parsed from the same bytes.
			this.Body = r.r_bytes((int)r.size());
			r.r_seek(pos);

			this.Desc = new BlenderDesc(r);
			this._props = new List<Property>();
			Section parent = null;
			// Properties are read until the chunk ends: a Section starts a new top-level group,
			// and any other property joins the latest Section.
			while(!r.eof()) {
				Property prop = PropertyFactory.Create(r);
				if(prop is Section) {
					this._props.Add(prop);
					parent = prop as Section;
				}
				else if(prop is TransformProperty) {
					(prop as TransformProperty).SetMatrices(matrices);
					parent.Add(prop);
				}
				else {
					parent.Add(prop);
				}
			}
		}

		public void Export(StreamWriter w) {
			w.WriteLine("clsid={0}",StringHelper.ReverseString(this.Desc.Clsid));
			w.WriteLine("owner={0}",this.Desc.Owner);
			w.WriteLine("time={0}",this.Desc.Time);
			w.WriteLine("version={0}",this.Desc.Version);
			w.WriteLine("reserved={0}",this.Desc.Reserved);
			foreach(Property p in this._props) {
				p.Export(w);
			}
		}
	}

	public class TransformFunc {
		uint Type;
		float Arg1, Arg2, Arg3, Arg4;

		/// <summary>
		/// Each function is 20 bytes: a 32-bit type followed by four floats.
		/// </summary>
		public TransformFunc(Reader r) {
			this.Type = r.r_u32();
			this.Arg1 = r.r_float();
			this.Arg2 = r.r_float();
			this.Arg3 = r.r_float();
			this.Arg4 = r.r_float();
		}

		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			// Each value is followed by ", ", including the last, so TransformMatrix can join its
			// five functions by plain concatenation.
			sb.Append(this.Type.ToString()+", ");
			sb.Append(this.Arg1.ToString()+", ");
			sb.Append(this.Arg2.ToString()+", ");
			sb.Append(this.Arg3.ToString()+", ");
			sb.Append(this.Arg4.ToString()+", ");
			return sb.ToString();
		}
	}

	public class TransformMatrix {
		public uint Unk1, Unk2;
		public TransformFunc[] Funcs;

		/// <summary>
		/// Two 32-bit values, then five functions: 8 + 5 × 20 = 108 bytes.
		/// </summary>
		public TransformMatrix(Reader r) {
			this.Unk1 = r.r_u32();
			this.Unk2 = r.r_u32();
			this.Funcs = new TransformFunc[5];
			for(int i = 0; i < 5; i++) {
				this.Funcs[i] = new TransformFunc(r);
			}
		}

		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			sb.Append(this.Unk1.ToString()+", ");
			sb.Append(this.Unk2.ToString()+", ");
			foreach(TransformFunc f in this.Funcs) {
				sb.Append(f.ToString());
			}
			return sb.ToString();
		}
	}

	abstract class Property {
		protected string _name;
		public abstract void Export(StreamWriter w);
		public Property(Reader r) {
			// Every property starts with a name string, and subclass constructors read their
			// values right after it.
			this._name = r.r_sz();
		}

	}

	class Section:Property {
		List<Property> _props;

		public Section(Reader r):base(r) {
			this._props = new List<Property>();
		}

		public void Add(Property prop) {
			this._props.Add(prop);
		}

		public override void Export(StreamWriter w) {
			w.WriteLine("[{0}]",this._name);
			foreach(Property p in this._props) {
				// Each child is indented by two spaces under the [name] header.
				w.Write("  ");
				p.Export(w);
			}
		}
	}

	class IntProperty:Property {
		uint _value;
		uint _min;
		uint _max;

		public IntProperty(Reader r):base(r) {
			this._value = r.r_u32();
			this._min = r.r_u32();
			this._max = r.r_u32();
		}

		public override void Export(StreamWriter w) {
			// Writes the value, then the range read after it, for example "size:int=3(0-8)".
			w.WriteLine("{0}:int={1}({2}-{3})", this._name, this._value, this._min, this._max);
		}
	}

	class FlagProperty:Property {
		uint _value;
		public FlagProperty(Reader r):base(r) {
			this._value = r.r_u32();
		}

		public override void Export(StreamWriter w) {
			w.WriteLine("{0}:flag={1}", this._name, this._value);
		}
	}

	class TransformProperty:Property {
		string _value;
		TransformMatrix _matrix;
		public TransformProperty(Reader r):base(r) {
			this._value = r.r_s(64);
		}

		public void SetMatrices(Dictionary<string, TransformMatrix> matrices) {
			// "$null" and names starting with "$base" stay plain names; any other value must be a
			// key in matrices, or the indexer throws KeyNotFoundException.
			if(this._value!="$null" && !this._value.StartsWith("$base")) {
				this._matrix = matrices[this._value];
			}
		}

		public override void Export(StreamWriter w) {
			if(this._matrix != null) {
				w.WriteLine("{0}:trfm=custom({1})", this._name, this._matrix.ToString());
			}
			else {
				w.WriteLine("{0}:trfm={1}", this._name, this._value);
			}
		}
	}

	class StringProperty:Property {
		string _value;
		public StringProperty(Reader r):base(r) {
			this._value = r.r_s(64);
		}

		public override void Export(StreamWriter w) {
			w.WriteLine("{0}:str={1}", this._name, this._value);
		}
	}

	class TFactorProperty:Property {
		string _value;
		public TFactorProperty(Reader r):base(r) {
			this._value = r.r_s(64);
		}

		public override void Export(StreamWriter w) {
			w.WriteLine("{0}:tf={1}", this._name, this._value);
		}
	}

	class EnumProperty:Property {
		uint _cur;
		Dictionary<uint, string> _enums;

		public EnumProperty(Reader r):base(r) {
			this._cur = r.r_u32();
			// After the current value comes a count, then that many pairs of a 32-bit id and a
			// 64-wide name; a repeated id makes Dictionary.Add throw.
			uint count = r.r_u32();
			this._enums = new Dictionary<uint, string>((int)count);

			for(int i=0;i<count;i++) {
				uint id = r.r_u32();
				string name = r.r_s(64);
				this._enums.Add(id,name);
			}
		}

		public override void Export(StreamWriter w) {
			StringBuilder sb = new StringBuilder();
			// Only the names are written, in dictionary enumeration order, each followed by ", ";
			// the ids are left out.
			foreach(string name in this._enums.Values) {
				sb.Append(name+", ");
			}
			w.WriteLine("{0}:enum={1}({2})", this._name, this._cur, sb.ToString());
		}
	}

	class PropertyFactory {
		static Dictionary<uint, Type> _types;

		public static Property Create(Reader r) {
			Init();
			uint type = r.r_u32();
			// An id that is not in the table throws KeyNotFoundException; otherwise Activator
			// calls the class's constructor that takes a Reader.
			Type t = _types[type];
			return (Property)Activator.CreateInstance(t, r);
		}

		static void Init() {
			// The table is built on the first call and reused afterwards.
			if(_types!=null) return;
			_types = new Dictionary<uint, Type>();
			_types.Add(0x0, typeof(Section));
			_types.Add(0x4, typeof(IntProperty));
			_types.Add(0x6, typeof(FlagProperty));
			_types.Add(0x1, typeof(TransformProperty));
			_types.Add(0x3, typeof(StringProperty));
			_types.Add(0x2, typeof(TFactorProperty));
			_types.Add(0x7, typeof(EnumProperty));
		}
	}

	public class ShadersLib {
		public enum ChunkId {
			CONSTANTS = 0x0,
			MATRICES = 0x1,
			BLENDERS = 0x2,
			NAMES = 0x3
		}

		public byte[] Constants;
		public Dictionary<string,TransformMatrix> Matrices;
		public List<string> Names;
		public List<DummyBlender> Blenders;

		public void Load(string fileName) {
			using(ChunkedFile f = new ChunkedFile(fileName)) {
				while(true) {
					Chunk c = f.OpenChunk();
					if(c == null) break;
					switch((ChunkId)c.Index) {
						case ChunkId.CONSTANTS: {
							this.Constants = c.Reader.r_bytes((int)c.Size);
							break;
						}
						case ChunkId.MATRICES: {
							this.Matrices = new Dictionary<string,TransformMatrix>();
							// Entries are a name followed by a 108-byte matrix, read until the
							// file position reaches the chunk end; a repeated name makes
							// Dictionary.Add throw.
							long end = f.Reader.BaseStream.Position + c.Size;
							while(f.Reader.BaseStream.Position < end) {
								string name = c.Reader.r_sz();
								TransformMatrix m = new TransformMatrix(c.Reader);
								this.Matrices.Add(name, m);
							}
							break;
						}
						case ChunkId.BLENDERS: {
							this.Blenders = new List<DummyBlender>();
							long end = f.Reader.BaseStream.Position + c.Size;
							while(f.Reader.BaseStream.Position < end) {
								// Each blender is its own sub-chunk inside BLENDERS, opened and
								// closed on the file so that its reader covers only that blender.
								c = f.OpenChunk();
								DummyBlender blender = new DummyBlender(c.Reader, this.Matrices);
								this.Blenders.Add(blender);
								f.CloseChunk();
							}
							break;
						}
						case ChunkId.NAMES: {
							// A 32-bit count is followed by that many strings.
							uint count = c.Reader.r_u32();
							this.Names = new List<string>((int)count);
							for(uint i = 0; i < count; i++) {
								this.Names.Add(c.Reader.r_sz());
							}
							break;
						}
					}
					f.CloseChunk();
				}
			}
		}
	}
}
