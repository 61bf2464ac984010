/*
 * Holds small particle records, each of which reads a fixed run of fields from a Reader and writes
 * them back in the same order through Save. It also holds ParticleDomain, which decodes a typed
 * shape. ParticleDomain reads a 32-bit type followed by vectors and radii that depend on the
 * shape. Its Save, however, writes a raw 68-byte copy taken at construction and not the decoded
 * fields. Each constructor consumes exactly its own fields, so the reader must be positioned at
 * the start of the record.
 */
using System;

namespace StalkerLib {
	public class VersionInfo {
		private string Owner;
		private string Modifier;
		private uint CreationTime;
		private uint ModifiedTime;

		public VersionInfo(Reader r) {
			this.Owner = r.r_sz();
			this.Modifier = r.r_sz();
			this.CreationTime = r.r_u32();
			this.ModifiedTime = r.r_u32();
		}

		internal void Save(Writer w)
		{
			w.w_sz(this.Owner);
			w.w_sz(this.Modifier);
			w.w_u32(this.CreationTime);
			w.w_u32(this.ModifiedTime);
		}
	}

	/// <summary>
	/// Seven 4-byte fields, 28 bytes in all.
	/// </summary>
	public class FrameInfo {
		private float SizeU;
		private float SizeV;
		private uint ui1;
		private uint ui2;
		private uint ui3;
		private uint Count;
		private uint ui4;

		public FrameInfo(Reader r) {
			this.SizeU = r.r_float();
			this.SizeV = r.r_float();
			this.ui1 = r.r_u32();
			this.ui2 = r.r_u32();
			this.ui3 = r.r_u32();
			this.Count = r.r_u32();
			this.ui4 = r.r_u32();
		}

		internal void Save(Writer w)
		{
			w.w_float(this.SizeU);
			w.w_float(this.SizeV);
			w.w_u32(this.ui1);
			w.w_u32(this.ui2);
			w.w_u32(this.ui3);
			w.w_u32(this.Count);
			w.w_u32(this.ui4);
		}
	}

	public class Unknown1Chunk {
		private uint Value;

		public Unknown1Chunk(Reader r) {
			this.Value = r.r_u32();
		}

		internal void Save(Writer w)
		{
			w.w_u32(this.Value);
		}
	}

	public class SpriteChunk {
		private string Shader;
		private string Texture;

		public SpriteChunk(Reader r) {
			this.Shader = r.r_sz();
			this.Texture = r.r_sz();
		}

		internal void Save(Writer w) {
			w.w_sz(this.Shader);
			w.w_sz(this.Texture);
		}
	}

	public class TimeLimitChunk {
		private float Value;

		public TimeLimitChunk(Reader r) {
			this.Value = r.r_float();
		}

		internal void Save(Writer w) {
			w.w_float(this.Value);
		}
	}

	public class AlignToPathChunk {
		private float DefaultRotate_x;
		private float DefaultRotate_y;
		private float DefaultRotate_z;

		public AlignToPathChunk(Reader r) {
			this.DefaultRotate_x = r.r_float();
			this.DefaultRotate_y = r.r_float();
			this.DefaultRotate_z = r.r_float();
		}

		internal void Save(Writer w) {
			w.w_float(this.DefaultRotate_x);
			w.w_float(this.DefaultRotate_y);
			w.w_float(this.DefaultRotate_z);
		}
	}

	public class CollisionChunk {
		private float Friction;
		private float Resilience;
		private float CutOff;

		public CollisionChunk(Reader r) {
			// The file stores one minus the friction, and Save applies the same subtraction, so a
			// stored 0.25 loads as 0.75 and saves again as 0.25.
			this.Friction = 1 - r.r_float();
			this.Resilience = r.r_float();
			this.CutOff = r.r_float();
		}

		internal void Save(Writer w) {
			w.w_float(1 - this.Friction);
			w.w_float(this.Resilience);
			w.w_float(this.CutOff);
		}
	}

	public class VelocityScaleChunk {
		private float Value_x;
		private float Value_y;
		private float Value_z;

		public VelocityScaleChunk(Reader r) {
			this.Value_x = r.r_float();
			this.Value_y = r.r_float();
			this.Value_z = r.r_float();
		}

		internal void Save(Writer w) {
			w.w_float(this.Value_x);
			w.w_float(this.Value_y);
			w.w_float(this.Value_z);
		}
	}

	public class ParticleDomain {

		enum DomainType {
			Point,
			Line,
			Triangle,
			Plane,
			Box,
			Sphere,
			Cylinder,
			Cone,
			Blob,
			Disc,
			Rectangle
		}

		float[] ff;
		byte[] buf;

		DomainType Type;
		FVector Center;
		FVector Point1;
		FVector Point2;
		FVector Vertex1;
		FVector Vertex2;
		FVector Vertex3;
		FVector Origin;
		FVector Normal;
		FVector Min;
		FVector Max;
		float RadiusInner;
		float RadiusOuter;
		FVector Apex;
		FVector EndPoint;
		FVector BasisU;
		FVector BasisV;

		public ParticleDomain(Reader r) {
			long start = r.r_tell();
			// The id is cast without a range check; an id past Rectangle matches no case and
			// leaves all shape fields at their defaults.
			this.Type = (DomainType)r.r_u32();
			switch(this.Type) {
				case DomainType.Point: {
					this.Center = r.r_vec3();
					break;
				}
				case DomainType.Line: {
					this.Point1 = r.r_vec3();
					// The second point is stored as an offset from the first: Point1 (1,0,0) and a
					// stored (2,0,0) give Point2 (3,0,0).
					this.Point2 = this.Point1 + r.r_vec3();
					break;
				}
				case DomainType.Triangle: {
					this.Vertex1 = r.r_vec3();
					// The vector after the first vertex is read and dropped; the next two are
					// offsets added to Vertex1.
					r.r_vec3();
					this.Vertex2 = this.Vertex1 + r.r_vec3();
					this.Vertex3 = this.Vertex1 + r.r_vec3();
					break;
				}
				case DomainType.Plane: {
					this.Origin = r.r_vec3();
					this.Normal = r.r_vec3();
					break;
				}
				case DomainType.Box: {
					this.Min = r.r_vec3();
					this.Max = r.r_vec3();
					break;
				}
				case DomainType.Sphere: {
					this.Center = r.r_vec3();
					// After the type and the centre, 36 bytes are skipped, so the radii start 4 +
					// 12 + 36 = 52 bytes into the record.
					r.r_bytes(36);
					this.RadiusOuter = r.r_float();
					this.RadiusInner = r.r_float();
					break;
				}
				case DomainType.Cylinder: {
					this.Point1 = r.r_vec3();
					this.Point2 = this.Point1 + r.r_vec3();
					// Two vectors and a 24-byte skip give 4 + 12 + 12 + 24 = 52, the same radius
					// offset as Sphere.
					r.r_bytes(24);
					this.RadiusOuter = r.r_float();
					this.RadiusInner = r.r_float();
					break;
				}
				case DomainType.Cone: {
					this.Apex = r.r_vec3();
					this.EndPoint = this.Apex + r.r_vec3();
					r.r_bytes(24);
					this.RadiusOuter = r.r_float();
					this.RadiusInner = r.r_float();
					break;
				}
				case DomainType.Blob: {
					this.Center = r.r_vec3();
					r.r_bytes(36);
					this.RadiusOuter = r.r_float();
					break;
				}
				case DomainType.Disc: {
					this.Center = r.r_vec3();
					this.Normal = r.r_vec3();
					r.r_bytes(24);
					this.RadiusOuter = r.r_float();
					this.RadiusInner = r.r_float();
					break;
				}
				case DomainType.Rectangle: {
					this.Origin = r.r_vec3();
					r.r_vec3();
					this.BasisU = r.r_vec3();
					this.BasisV = r.r_vec3();
					break;
				}
			}

			// Whatever the shape, the code rewinds past the type and reads 16 floats, which cover
			// bytes 4 to 67 of the record.
			r.r_seek(start + 4); // skip type
			this.ff = new float[16];
			for(int i = 0; i < this.ff.Length; i++) {
				this.ff[i] = r.r_float();
			}
			// The code rewinds again to copy the whole record, 4 bytes of type plus 16 × 4 bytes
			// of floats = 68. This leaves the reader 68 bytes past start, however many bytes the
			// shape case read.
			r.r_seek(start);
			this.buf = r.r_bytes(68);
		}

		public void Save(Writer w) {
			w.w_bytes(this.buf);
		}
	}
}
