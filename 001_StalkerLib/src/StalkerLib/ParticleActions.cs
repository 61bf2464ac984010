/*
 * Each particle action type is decoded field by field from a Reader in its constructor, and Save
 * encodes the same fields in the same order, so an action that is read and then saved keeps its
 * layout. GetId returns a fixed number for each type, and no two classes here share one. Every
 * type that can be constructed opens with two u32 values, followed by floats, signed or unsigned
 * integers, or 68-byte blocks kept as raw bytes. UpgradeToVersion does nothing except in
 * TargetColorParticleAction, where it changes which fields Save emits. CopyVertexB and OrbitLine
 * refuse to construct.
 */
using System;

namespace StalkerLib
{
	/// <summary>
	/// Contract for every action type: GetId identifies the type, Save writes the payload, and
	/// UpgradeToVersion is a no-op unless a subclass overrides it.
	/// </summary>
	public abstract class ParticleAction
	{
		public abstract uint GetId();

		/// <summary>
		/// An implementation must write fields in the order its constructor read them, or a later
		/// read of the output would shift every following field.
		/// </summary>
		public abstract void Save(Writer w);
		
		public virtual void UpgradeToVersion(uint version)
		{
			
		}
	}

	/// <summary>
	/// Payload is two u32 values, a 68-byte raw block and three floats.
	/// </summary>
	public class AvoidParticleAction: ParticleAction
	{ 
		/// <summary>
		/// Read and written as unsigned 32-bit values, like the ui pairs in the other actions.
		/// </summary>
		uint i1, i2;

		// f1, f2, f3 = приоритет, радиус.. в Edit по разему
		byte[] bb1; // Domain  

		float f1, f2, f3;

		public AvoidParticleAction(Reader r)
		{
			i1 = r.r_u32();
			i2 = r.r_u32();

			// The block is kept as raw bytes and written back unchanged; nothing in this class
			// interprets it.
			bb1 = r.r_bytes(68);

			f1 = r.r_float();
			f2 = r.r_float();
			f3 = r.r_float();
		}

		// Может быть полезно
		public override uint GetId() { return 0x00000000; }

		public override void Save(Writer w)
		{
			w.w_u32(i1);
			w.w_u32(i2);

			w.w_bytes(bb1);

			w.w_float(f1);
			w.w_float(f2);
			w.w_float(f3);
		}
	}

	/// <summary>
	/// Same shape as the avoid action: two u32 values, a 68-byte raw block, then three floats, with
	/// friction converted on the way in and on the way out.
	/// </summary>
	public class BounceParticleAction: ParticleAction
	{
		// два байта, вроде 0xФФФФ.
		uint ui1, ui2;
		// 68 байтов:
		// 00000000000000CDCC6C3FCDCC6C3FBC1B2E403333B33F000080400F000000000500000005000000000000000000803F00000000
		// Доменов в файлах частиц найдено:
		// line = 4
		// plane = 5
		// sphere = 0
		// quad = 3
		// path = 2
		// rectangle = 1

		byte[] Position; 

		// 1 - значения
		float Friction;
		float Resilience;
		float CutOff;

		public BounceParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Position = r.r_bytes(68);

			// Converting here and again in Save makes the two steps cancel: a stored 0.25 gives
			// Friction 0.75, and Save writes 1 - 0.75 = 0.25 back.
			Friction = 1.0f - r.r_float();	/* In file stored as (1 - Friction)!! */
			Resilience = r.r_float();
			CutOff = r.r_float();
		}

		// Может быть полезно
		public override uint GetId() { return 0x00000001; }

		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_bytes(Position);

			w.w_float(1.0f - Friction);	/* In file stored as (1 - Friction)!! */
			w.w_float(Resilience);
			w.w_float(CutOff);
		}
	}

	/// <summary>
	/// The constructor always throws NotSupportedException, so no instance exists to call GetId or
	/// the empty Save on, and the exception reaches whoever constructs it.
	/// </summary>
	public class CopyVertexBParticleAction: ParticleAction
	{
		public CopyVertexBParticleAction(Reader r)
		{
			throw new System.NotSupportedException("CopyVertexB particle action is not supported");
		}

		public override uint GetId() { return 0x00000003; }
		public override void Save(Writer w)
		{
		}
	}

	/// <summary>
	/// After the u32 pair come three floats read as a vector, then two more scalars.
	/// </summary>
	public class DampingParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float f1x, f1y, f1z;
		float f2, f3;

		public DampingParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1x = r.r_float();
			f1y = r.r_float();
			f1z = r.r_float();
			f2 = r.r_float();
			f3 = r.r_float();
		}

		// Может быть полезно
		public override uint GetId() { return 0x00000004; }

		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1x);
			w.w_float(f1y);
			w.w_float(f1z);
			w.w_float(f2);
			w.w_float(f3);
		}
	}

	/// <summary>
	/// A three-float vector followed by five scalars, eight floats in all after the two u32 values.
	/// </summary>
	public class ExplosionParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float f1x, f1y, f1z;
		float f2, f3, f4, f5, f6;

		public ExplosionParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1x = r.r_float();
			f1y = r.r_float();
			f1z = r.r_float();
			f2 = r.r_float();
			f3 = r.r_float();
			f4 = r.r_float();
			f5 = r.r_float();
			f6 = r.r_float();
		}

		public override uint GetId() { return 0x00000005; }

		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1x);
			w.w_float(f1y);
			w.w_float(f1z);
			w.w_float(f2);
			w.w_float(f3);
			w.w_float(f4);
			w.w_float(f5);
			w.w_float(f6);
		}
	}

	/// <summary>
	/// Two u32 values, then the three force parameters; MatchVelocity and Gravitate use the same
	/// byte layout.
	/// </summary>
	public class FollowParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float Magnitude, // Salient
			  Epsilon,  // Pit falloff
			  MaxRadius; // Distance beyond which this force is not considered

		public FollowParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override uint GetId() { return 0x00000006; }

		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}
	}

	/// <summary>
	/// Two u32 values, then three floats.
	/// </summary>
	public class GravitateParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float f1, f2, f3;

		public GravitateParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1 = r.r_float();
			f2 = r.r_float();
			f3 = r.r_float();
		}

		// Может быть полезно
		public override uint GetId() { return 0x00000007; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1);
			w.w_float(f2);
			w.w_float(f3);
		}
	}

	/// <summary>
	/// Two u32 values, then one three-float direction.
	/// </summary>
	public class GravityParticleAction: ParticleAction
	{
		uint ui1, ui2;

		 // Проекция на единичную сферу с центром в начале координат
		// в системе координат распылителя.
		float Direction_x, Direction_y, Direction_z;

		public GravityParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Direction_x = r.r_float();
			Direction_y = r.r_float();
			Direction_z = r.r_float();
		}

		// Может быть полезно
		public override uint GetId() { return 0x00000008; }

		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(Direction_x);
			w.w_float(Direction_y);
			w.w_float(Direction_z);
		}
	}

	/// <summary>
	/// Field order matters: the centre vector comes before the 68-byte raw block, and the three
	/// force parameters follow the block.
	/// </summary>
	public class JetParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float Center_x, Center_y, Center_z;

		byte[] Accelerate;

		float Magnitude, // Salient
			  Epsilon,  // Pit falloff
			  MaxRadius; // Distance beyond which this force is not considered

		public JetParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Center_x = r.r_float();
			Center_y = r.r_float();
			Center_z = r.r_float();

			Accelerate = r.r_bytes(68);

			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override uint GetId() { return 0x00000009; }

		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(Center_x);
			w.w_float(Center_y);
			w.w_float(Center_z);

			w.w_bytes(Accelerate);

			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}
	}

	/// <summary>
	/// AgeLimit is followed by a u32 that is read and written as a whole word, which keeps the
	/// record length unchanged.
	/// </summary>
	public class KillOldParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float AgeLimit;
		uint ui3; // bool - but 4 bytes

		public KillOldParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			AgeLimit = r.r_float();
			ui3 = r.r_u32();
		}

		public override uint GetId() { return 0x0000000A; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(AgeLimit);
			w.w_u32(ui3);
		}
	}

	public class MatchVelocityParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float Magnitude, // Salient
			  Epsilon,  // Pit falloff
			  MaxRadius; // Distance beyond which this force is not considered

		public MatchVelocityParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override uint GetId() { return 0x0000000b; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}
	}

	/// <summary>
	/// Carries only the two leading u32 values and no further payload.
	/// </summary>
	public class MoveParticleAction: ParticleAction
	{
		uint ui1, ui2;

		public MoveParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();
		}

		// Может быть полезно
		public override uint GetId() { return 0x0000000C; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);
		}
	}

	/// <summary>
	/// Like CopyVertexB, the constructor always throws, so this type can't be loaded.
	/// </summary>
	public class OrbitLineParticleAction: ParticleAction
	{
		public OrbitLineParticleAction(Reader r)
		{
			throw new System.NotSupportedException("OrbitLine particle action is not supported");
		}

		public override uint GetId() { return 0x0000000D; }
		public override void Save(Writer w)
		{
		}
	}

	/// <summary>
	/// A three-float vector followed by three scalars.
	/// </summary>
	public class OrbitPointParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float f1x, f1y, f1z;
		float f3, f4, f5;

		public OrbitPointParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1x = r.r_float();
			f1y = r.r_float();
			f1z = r.r_float();
			f3 = r.r_float();
			f4 = r.r_float();
			f5 = r.r_float();
		}

		public override uint GetId() { return 0x0000000E; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1x);
			w.w_float(f1y);
			w.w_float(f1z);
			w.w_float(f3);
			w.w_float(f4);
			w.w_float(f5);
		}
	}

	/// <summary>
	/// RandomAccel, RandomDisplace and RandomVelocity share one layout: two u32 values and one
	/// 68-byte raw block.
	/// </summary>
	public class RandomAccelParticleAction: ParticleAction
	{

		uint ui1, ui2;

		byte[] bb1;

		public RandomAccelParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			bb1 = r.r_bytes(68);
		}

		public override uint GetId() { return 0x0000000F; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_bytes(bb1);
		}
	}

	public class RandomDisplaceParticleAction: ParticleAction
	{
		uint ui1, ui2;

		byte[] bb1;

		public RandomDisplaceParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			bb1 = r.r_bytes(68);
		}

		public override uint GetId() { return 0x00000010; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_bytes(bb1);
		}
	}

	public class RandomVelocityParticleAction: ParticleAction
	{
		uint ui1, ui2;

		byte[] bb1;

		public RandomVelocityParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			bb1 = r.r_bytes(68);
		}

		public override uint GetId() { return 0x00000011; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_bytes(bb1);
		}
	}

	/// <summary>
	/// A single float after the two u32 values.
	/// </summary>
	public class RestoreParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float f1; // TimeBack, вроде

		public RestoreParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1 = r.r_float();
		}

		// Может быть полезно
		public override uint GetId() { return 0x00000012; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1);
		}
	}

	/// <summary>
	/// Unlike the other actions, three u32 values come before its 68-byte raw block.
	/// </summary>
	public class SinkParticleAction: ParticleAction
	{
		uint ui1, ui2, ui3;
		// 00000000000000CDCC6C3FCDCC6C3FBC1B2E403333B33F000080400F000000000500000005000000000000000000803F00000000
		byte[] Domain; // 68 байт

		public SinkParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();
			ui3 = r.r_u32();
			Domain = r.r_bytes(68);
		}

		// Может быть полезно
		public override uint GetId() { return 0x00000013; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);
			w.w_u32(ui3);
			w.w_bytes(Domain);
		}
	}

	/// <summary>
	/// Domain is parsed by ParticleDomain rather than held as raw bytes, and its own Save writes it
	/// back after Flags.
	/// </summary>
	public class SinkVelocityParticleAction: ParticleAction
	{
		uint ui1, ui2;

		uint Flags;

		ParticleDomain Domain;

		public SinkVelocityParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Flags = r.r_u32();

			// This must follow the Flags read, because ParticleDomain consumes the next bytes from
			// the same Reader.
			Domain = new ParticleDomain(r);
		}

		// Может быть полезно
		public override uint GetId() { return 0x00000014; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_u32(Flags);

			Domain.Save(w);
		}
	}

	/// <summary>
	/// The largest payload: five consecutive 68-byte raw blocks, then eight floats, with the fifth
	/// to seventh forming a vector.
	/// </summary>
	public class SourceParticleAction: ParticleAction
	{

		uint ui1, ui2;

		byte[] bb1;

		byte[] bb2;

		byte[] bb3;
		byte[] bb4;
		byte[] bb5;

		float f1, Rate, f3, f4;
		float f5x, f5y, f5z;
		float f6;

		public SourceParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			bb1 = r.r_bytes(68);
			bb2 = r.r_bytes(68);
			bb3 = r.r_bytes(68);
			bb4 = r.r_bytes(68);
			bb5 = r.r_bytes(68);

			f1 = r.r_float();
			Rate = r.r_float();
			f3 = r.r_float();
			f4 = r.r_float();
			f5x = r.r_float();
			f5y = r.r_float();
			f5z = r.r_float();
			f6 = r.r_float();
		}

		public override uint GetId() { return 0x00000015; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_bytes(bb1);
			w.w_bytes(bb2);
			w.w_bytes(bb3);
			w.w_bytes(bb4);
			w.w_bytes(bb5);

			w.w_float(f1);
			w.w_float(Rate);
			w.w_float(f3);
			w.w_float(f4);

			w.w_float(f5x);
			w.w_float(f5y);
			w.w_float(f5z);

			w.w_float(f6);
		}
	}

	/// <summary>
	/// Two floats after the u32 pair.
	/// </summary>
	public class SpeedLimitParticleAction: ParticleAction
	{ 
		uint ui1, ui2;
		
		float f2, f3; // min/max speed

		public SpeedLimitParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f2 = r.r_float();
			f3 = r.r_float();
		}

		public override uint GetId() { return 0x00000016; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f2);
			w.w_float(f3);
		}
	}

	/// <summary>
	/// The only action whose layout depends on a version, which the constructor receives and keeps
	/// in _version so that Save emits the same optional fields.
	/// </summary>
	public class TargetColorParticleAction: ParticleAction
	{
		uint ui1, ui2;
		
		float f1x, f1y, f1z;
		float f2, f3, f4, f5; 
		uint _version;

		/// <summary>
		/// The version passed in decides whether two more floats are read, so it has to match the
		/// data in the Reader.
		/// </summary>
		public TargetColorParticleAction(Reader r, uint version)
		{
			_version = version; 

			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1x = r.r_float();
			f1y = r.r_float();
			f1z = r.r_float();
			f2 = r.r_float();
			f3 = r.r_float();

			// A version above zero adds f4 and f5; for version 0 they are set to 0 and 1 instead,
			// so the fields still hold defined values.
			if(version > 0)
			{
				f4 = r.r_float();
				f5 = r.r_float();
			}
			else
			{
				// Temporary fix
				f4 = 0.0f;
				f5 = 1.0f;
			}
		}

		public override uint GetId() { return 0x00000017; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1x);
			w.w_float(f1y);
			w.w_float(f1z);
			w.w_float(f2);
			w.w_float(f3);

			// Writes f4 and f5 only when _version is above zero; for example, an action read at
			// version 0 and then given UpgradeToVersion(1) is saved with 0 and 1 appended, two
			// floats longer than it was read.
			if(_version > 0)
			{
				w.w_float(f4);
				w.w_float(f5);
			}


		}

		/// <summary>
		/// This only changes which layout Save writes; no field values change.
		/// </summary>
		public override void UpgradeToVersion(uint version)
		{
			_version = version;
		}
	}

	/// <summary>
	/// Two three-float vectors, size first and then scale.
	/// </summary>
	public class TargetSizeParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float Size_x, Size_y, Size_z;
		float Scale_x, Scale_y, Scale_z;

		public TargetSizeParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Size_x = r.r_float();
			Size_y = r.r_float();
			Size_z = r.r_float();

			Scale_x = r.r_float();
			Scale_y = r.r_float();
			Scale_z = r.r_float();
		}

		public override uint GetId() { return 0x00000018; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(Size_x);
			w.w_float(Size_y);
			w.w_float(Size_z);

			w.w_float(Scale_x);
			w.w_float(Scale_y);
			w.w_float(Scale_z);
		}
	}

	/// <summary>
	/// A three-float vector then one scalar; TargetVelocity uses the same four-float layout.
	/// </summary>
	public class TargetRotateParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float f1x, f1y, f1z, f2;

		public TargetRotateParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1x = r.r_float();
			f1y = r.r_float();
			f1z = r.r_float();
			f2 = r.r_float();
		}

		public override uint GetId() { return 0x00000019; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1x);
			w.w_float(f1y);
			w.w_float(f1z);
			w.w_float(f2);
		}
	}

	/// <summary>
	/// Its id is 0x1B; no class here returns 0x1A.
	/// </summary>
	public class TargetVelocityParticleAction: ParticleAction
	{
		uint ui1, ui2;
		

		float f1x, f1y, f1z,  f2;

		public TargetVelocityParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1x = r.r_float();
			f1y = r.r_float();
			f1z = r.r_float();
			f2 = r.r_float();
		}

		public override uint GetId() { return 0x0000001B; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1x);
			w.w_float(f1y);
			w.w_float(f1z);
			w.w_float(f2);
		}
	}

	/// <summary>
	/// Two three-float vectors followed by three scalars, nine floats in all.
	/// </summary>
	public class VortexParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float f1x, f1y, f1z,
			  f2x, f2y, f2z,
			  f3, f4, f5;

		public VortexParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1x = r.r_float();
			f1y = r.r_float();
			f1z = r.r_float();
			f2x = r.r_float();
			f2y = r.r_float();
			f2z = r.r_float();
			f3 = r.r_float();
			f4 = r.r_float();
			f5 = r.r_float();
		}

		public override uint GetId() { return 0x0000001D; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1x);
			w.w_float(f1y);
			w.w_float(f1z);
			w.w_float(f2x);
			w.w_float(f2y);
			w.w_float(f2z);
			w.w_float(f3);
			w.w_float(f4);
			w.w_float(f5);
		}
	}

	/// <summary>
	/// The second value after the u32 pair is a signed integer, read with r_s32 and written with
	/// w_s32, placed between float fields.
	/// </summary>
	public class TurbulenceParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float f1;
		int i3;
		float f2,f3,
			f4x, f4y, f4z;

		public TurbulenceParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			f1= r.r_float();
			i3 = r.r_s32();
			f2 = r.r_float();
			f3= r.r_float();
			f4x= r.r_float();
			f4y= r.r_float();
			f4z= r.r_float();
		}

		public override uint GetId() { return 0x0000001e; }
		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(f1);
			w.w_s32(i3);
			w.w_float(f2);
			w.w_float(f3);
			w.w_float(f4x);
			w.w_float(f4y);
			w.w_float(f4z);
		}
	}

	/// <summary>
	/// The centre vector followed by the three force parameters, which is Jet's layout without the
	/// raw block.
	/// </summary>
	public class ScatterParticleAction: ParticleAction
	{
		uint ui1, ui2;

		float Center_x, Center_y, Center_z;
		float Magnitude, // Salient
			  Epsilon,  // Pit falloff
			  MaxRadius;

		public ScatterParticleAction(Reader r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Center_x = r.r_float();
			Center_y = r.r_float();
			Center_z = r.r_float();

			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		/// <summary>
		/// The highest id in this file; 0x02 and 0x1C are not returned by any class here.
		/// </summary>
		public override uint GetId() { return 0x0000001F; }

		public override void Save(Writer w)
		{
			w.w_u32(ui1);
			w.w_u32(ui2);

			w.w_float(Center_x);
			w.w_float(Center_y);
			w.w_float(Center_z);

			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}
	}
}
