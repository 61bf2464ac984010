// Older editor-action classes (68-byte domains, 4-byte bools), moved unchanged out of Epa.cs.
// Left out of the build: the separate *Epa.cs files replace them.
namespace StalkerLib
{
	//////////////////////////////ACTIONS/////////////////////////////////////////////////////

	public class AvoidEpa: Epa 
	{
		/// <summary>
		/// The domain is kept as an opaque 68-byte block and written back byte for byte, so its
		/// layout is never parsed here.
		/// </summary>
		byte[] Domain,
			   palm;     // Not yet used.
		uint i1;
		float  Magnitude, // Salient
			  Epsilon,  // Pit falloff
			  MaxRadius;

		/// <summary>
		/// Reads 84 bytes after base(r): the 68-byte Domain, a 32-bit value, then three floats, in
		/// the same order Save writes them.
		/// </summary>
		public AvoidEpa(Reader r) : base(r)
		{
			Domain = r.r_bytes(68);
			i1 = r.r_u32();

			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		/// <summary>
		/// Save must mirror the constructor field for field; reordering either side would shift
		/// every later value in the stream.
		/// </summary>
		public override void Save(Writer w)
		{
			base.Save(w);
			
			w.w_bytes(Domain);
			w.w_u32(i1);

			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}

		/// <summary>
		/// GetId returns the action's numeric type code, and every class here returns a different
		/// constant.
		/// </summary>
		public override uint GetId() { return 0x00000000; }
	}

	public class BounceEpa: Epa
	{
		byte[] Position;

		float Friction, Resilience, CutOff;

		/// <summary>
		/// Reads the 68-byte Position block and then three floats, 80 bytes after base(r).
		/// </summary>
		public BounceEpa(Reader r) : base(r)
		{
			Position = r.r_bytes(68);
			// For example, a stored 0.25 becomes Friction 0.75, and Save writes 1 - 0.75 = 0.25
			// back, so the value round-trips.
			Friction = 1.0f - r.r_float();	/* In file stored as (1 - Friction)!! */
			Resilience = r.r_float();
			CutOff = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			
			w.w_bytes(Position);
			w.w_float(1.0f - Friction);	/* In file stored as (1 - Friction)!! */
			w.w_float(Resilience);
			w.w_float(CutOff);
		}

		public override uint GetId() { return 0x00000001; }
	}

	public class CopyVertexBEpa: Epa
	{					  
		/// <summary>
		/// Carries nothing beyond what base(r) reads, so Save only hands off to the base.
		/// </summary>
		public CopyVertexBEpa(Reader r) : base(r)
		{

		}

		public override void Save(Writer w)
		{
			base.Save(w);
			
		}

		public override uint GetId() { return 0x00000003; }
	}

	public class DampingEpa: Epa
	{
		float VelocityD_x, VelocityD_y, VelocityD_z, VelocityM, VelocityS;

		/// <summary>
		/// Reads five floats, 20 bytes: the three VelocityD components, then VelocityM and
		/// VelocityS.
		/// </summary>
		public DampingEpa(Reader r) : base(r)
		{
			VelocityD_x = r.r_float();
			VelocityD_y = r.r_float();
			VelocityD_z = r.r_float();
			VelocityM = r.r_float();
			VelocityS = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(VelocityD_x);
			w.w_float(VelocityD_y);
			w.w_float(VelocityD_z);
			w.w_float(VelocityM);
			w.w_float(VelocityS);
		}

		public override uint GetId() { return 0x00000004; }
	}

	public class ExplosionEpa: Epa
	{
		float Center_x, Center_y, Center_z, Magnitude, Stdev, Epsilon, MaxRadius, Age, Duration;

		/// <summary>
		/// Reads nine floats, 36 bytes: the center x, y and z, then the six scalars in the order
		/// Save writes them.
		/// </summary>
		public ExplosionEpa(Reader r) : base(r)
		{
			Center_x = r.r_float();
			Center_y = r.r_float();
			Center_z = r.r_float();
			Magnitude = r.r_float();
			Stdev = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
			Age = r.r_float();
			Duration = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Center_x);
			w.w_float(Center_y);
			w.w_float(Center_z);
			w.w_float(Magnitude);
			w.w_float(Stdev);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
			w.w_float(Age);
			w.w_float(Duration);
		}

		public override uint GetId() { return 0x00000005; }
	}

	public class FollowEpa: Epa
	{
		float Magnitude, Epsilon, MaxRadius;

		/// <summary>
		/// Reads three floats, 12 bytes. MatchVelocityEpa has the same layout, and only GetId tells
		/// the two apart.
		/// </summary>
		public FollowEpa(Reader r) : base(r)
		{
			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}

		public override uint GetId() { return 0x00000006; }
	}

	public class GravitateEpa: Epa
	{
		float Center_x, Center_y, Center_z, Magnitude, Epsilon, MaxRadius, Mass;
		uint ui1, ui2, ui3;

		/// <summary>
		/// Reads seven floats and then three 32-bit unsigned values, 40 bytes; the unsigned values
		/// are kept as read and never interpreted.
		/// </summary>
		public GravitateEpa(Reader r) : base(r)
		{
			Center_x = r.r_float();
			Center_y = r.r_float();
			Center_z = r.r_float();
			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
			Mass = r.r_float();
			ui1 = r.r_u32();
			ui2 = r.r_u32();
			ui3 = r.r_u32();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Center_x);
			w.w_float(Center_y);
			w.w_float(Center_z);
			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
			w.w_float(Mass);
			w.w_u32(ui1);
			w.w_u32(ui2);
			w.w_u32(ui3);
		}

		public override uint GetId() { return 0x00000007; }
	}

	public class GravityEpa: Epa
	{
		float acceleration_x, acceleration_y, acceleration_z;

		/// <summary>
		/// Reads three floats, 12 bytes, one for each acceleration axis.
		/// </summary>
		public GravityEpa(Reader r) : base(r)
		{
			acceleration_x = r.r_float();
			acceleration_y = r.r_float();
			acceleration_z = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(acceleration_x);
			w.w_float(acceleration_y);
			w.w_float(acceleration_z);
		}

		public override uint GetId() { return 0x00000008; }
	}

	public class JetEpa: Epa
	{
		float Center_x, Center_y, Center_z;
		byte[] Accelerate;
		float Magnitude, Epsilon, MaxRadius;

		/// <summary>
		/// The 68-byte Accelerate block sits between the center and the three trailing floats, so
		/// these 92 bytes must be read in exactly this order.
		/// </summary>
		public JetEpa(Reader r) : base(r)
		{
			Center_x = r.r_float();
			Center_y = r.r_float();
			Center_z = r.r_float();
			Accelerate = r.r_bytes(68);
			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Center_x);
			w.w_float(Center_y);
			w.w_float(Center_z);
			w.w_bytes(Accelerate);
			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}

		public override uint GetId() { return 0x00000009; }
	}

	public class KillOldEpa: Epa
	{
		float AgeLimit;
		uint ui1; // bool - but 4 bytes

		/// <summary>
		/// Reads 8 bytes: a float, then a 4-byte flag held as a raw uint so that Save writes the
		/// same four bytes back.
		/// </summary>
		public KillOldEpa(Reader r) : base(r)
		{
			AgeLimit = r.r_float();
			ui1 = r.r_u32();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(AgeLimit);
			w.w_u32(ui1);
		}

		public override uint GetId() { return 0x0000000A; }
	}

	public class MatchVelocityEpa: Epa
	{
		float Magnitude, Epsilon, MaxRadius;

		/// <summary>
		/// Same three-float layout as FollowEpa, distinguished only by its id.
		/// </summary>
		public MatchVelocityEpa(Reader r) : base(r)
		{
			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}

		public override uint GetId() { return 0x0000000B; }
	}

	public class MoveEpa: Epa
	{
		/// <summary>
		/// Has no fields of its own, like OrbitLineEpa and CopyVertexBEpa; the id returned by GetId
		/// alone marks its type.
		/// </summary>
		public MoveEpa(Reader r) : base(r)
		{
		}

		public override void Save(Writer w)
		{
			base.Save(w);
		}

		public override uint GetId() { return 0x0000000C; }
	}

	public class OrbitLineEpa: Epa
	{
		public OrbitLineEpa(Reader r) : base(r)
		{
		}

		public override void Save(Writer w)
		{
			base.Save(w);
		}

		public override uint GetId() { return 0x0000000D; }
	}

	public class OrbitPointEpa: Epa
	{
		float Center_x, Center_y, Center_z, Magnitude, Epsilon, MaxRadius;

		/// <summary>
		/// Reads six floats, 24 bytes: center x, y and z, then Magnitude, Epsilon and MaxRadius.
		/// ScatterEpa uses the same layout.
		/// </summary>
		public OrbitPointEpa(Reader r) : base(r)
		{
			Center_x = r.r_float();
			Center_y = r.r_float();
			Center_z = r.r_float();
			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Center_x);
			w.w_float(Center_y);
			w.w_float(Center_z);
			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}

		public override uint GetId() { return 0x0000000E; }
	}

	public class RandomAccelEpa: Epa
	{
		byte[] Magnitude;

		/// <summary>
		/// Reads a single opaque 68-byte block. RandomDisplaceEpa and RandomVelocityEpa share this
		/// layout and differ only by id.
		/// </summary>
		public RandomAccelEpa(Reader r) : base(r)
		{
			Magnitude = r.r_bytes(68);
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_bytes(Magnitude);
		}

		public override uint GetId() { return 0x0000000F; }
	}

	public class RandomDisplaceEpa: Epa
	{
		byte[] Domain;

		public RandomDisplaceEpa(Reader r) : base(r)
		{
			Domain = r.r_bytes(68);
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_bytes(Domain);
		}

		public override uint GetId() { return 0x00000010; }
	}

	public class RandomVelocityEpa: Epa
	{
		byte[] Magnitude;

		public RandomVelocityEpa(Reader r) : base(r)
		{
			Magnitude = r.r_bytes(68);
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_bytes(Magnitude);
		}

		public override uint GetId() { return 0x00000011; }
	}

	public class RestoreEpa: Epa
	{
		float TimeLeft;

		/// <summary>
		/// Reads one float, 4 bytes.
		/// </summary>
		public RestoreEpa(Reader r) : base(r)
		{
			TimeLeft = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(TimeLeft);
		}

		public override uint GetId() { return 0x00000012; }
	}

	public class SinkEpa: Epa
	{
		byte[] Domain;
		uint ui1, ui2;

		/// <summary>
		/// Unlike AvoidEpa, the two 32-bit values come before the 68-byte Domain here, 76 bytes in
		/// all.
		/// </summary>
		public SinkEpa(Reader r) : base(r)
		{
			ui1 = r.r_u32();
			ui2 = r.r_u32();

			Domain = r.r_bytes(68);
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_u32(ui1);
			w.w_u32(ui2);
			w.w_bytes(Domain);
		}

		public override uint GetId() { return 0x00000013; }
	}

	public class SinkVelocityEpa: Epa
	{
		uint Flags;
		/// <summary>
		/// The domain is parsed through ParticleDomain instead of being held as 68 raw bytes, so
		/// Domain.Save must write exactly what its constructor read or later fields fall out of
		/// step.
		/// </summary>
		ParticleDomain Domain;

		public SinkVelocityEpa(Reader r) : base(r)
		{
			Flags = r.r_u32();
			Domain = new ParticleDomain(r);
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_u32(Flags);
			Domain.Save(w);
		}

		public override uint GetId() { return 0x00000014; }
	}

	public class SourceEpa: Epa
	{
		byte[] Position, Velocity, RotationVelocity, Size, Color, Alpha, Outline, parent_vel;
		float Age, AgeDeviation, Rate, Duration, Bouncingness, Radius, Gravitational_Constant;

		/// <summary>
		/// Reads seven 68-byte blocks, then seven floats, then parent_vel as an eighth block: 8 ×
		/// 68 + 7 × 4 = 572 bytes after base(r).
		/// </summary>
		public SourceEpa(Reader r) : base(r)
		{
			Position = r.r_bytes(68);
			Velocity = r.r_bytes(68);
			RotationVelocity = r.r_bytes(68);
			Size = r.r_bytes(68);
			Color = r.r_bytes(68);
			Alpha = r.r_bytes(68);
			Outline = r.r_bytes(68);

			Age = r.r_float();
			AgeDeviation = r.r_float();
			Rate = r.r_float();
			Duration = r.r_float();

			Bouncingness = r.r_float();

			Radius = r.r_float();
			Gravitational_Constant = r.r_float();

			parent_vel = r.r_bytes(68);
		}

		/// <summary>
		/// The write order matches the constructor, with parent_vel last after the floats and not
		/// grouped with the other blocks.
		/// </summary>
		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_bytes(Position);
			w.w_bytes(Velocity);
			w.w_bytes(RotationVelocity);
			w.w_bytes(Size);
			
			w.w_bytes(Color);
			w.w_bytes(Alpha);
			w.w_bytes(Outline);

			w.w_float(Age);
			w.w_float(AgeDeviation);
			w.w_float(Rate);
			w.w_float(Duration);

			w.w_float(Bouncingness);
			w.w_float(Radius);
			w.w_float(Gravitational_Constant);
			w.w_bytes(parent_vel);
		}

		public override uint GetId() { return 0x00000015; }
	}

	public class SpeedLimitEpa: Epa
	{
		float VelocityD_x, VelocityD_y, VelocityD_z, VelocityM, VelocityS, Timeout;

		/// <summary>
		/// Reads DampingEpa's five floats plus Timeout, 24 bytes.
		/// </summary>
		public SpeedLimitEpa(Reader r) : base(r)
		{
			VelocityD_x = r.r_float();
			VelocityD_y = r.r_float();
			VelocityD_z = r.r_float();
			VelocityM = r.r_float();
			VelocityS = r.r_float();
			Timeout = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(VelocityD_x);
			w.w_float(VelocityD_y);
			w.w_float(VelocityD_z);
			w.w_float(VelocityM);
			w.w_float(VelocityS);
			w.w_float(Timeout);
		}

		public override uint GetId() { return 0x00000016; }
	}

	public class TargetColorEpa: Epa
	{
		float Size_x, Size_y, Size_z, Hue, Saturation, Value, Alpha, Transition, ColorF, ColorA;

		/// <summary>
		/// Reads ten floats, 40 bytes, in the order Save writes them.
		/// </summary>
		public TargetColorEpa(Reader r) : base(r)
		{
			Size_x = r.r_float();
			Size_y = r.r_float();
			Size_z = r.r_float();
			Hue = r.r_float();
			Saturation = r.r_float();
			Value = r.r_float();
			Alpha = r.r_float();
			Transition = r.r_float();
			ColorF = r.r_float();
			ColorA = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Size_x);
			w.w_float(Size_y);
			w.w_float(Size_z);
			w.w_float(Hue);
			w.w_float(Saturation);
			w.w_float(Value);
			w.w_float(Alpha);
			w.w_float(Transition);
			w.w_float(ColorF);
			w.w_float(ColorA);

		}

		public override uint GetId() { return 0x00000017; }
	}
	public class TargetSizeEpa: Epa
	{
		float Size_x, Size_y, Size_z;
		float Scale_x, Scale_y, Scale_z;

		/// <summary>
		/// Reads six floats, 24 bytes: three Size components, then three Scale components.
		/// </summary>
		public TargetSizeEpa(Reader r) : base(r)
		{
			Size_x = r.r_float();
			Size_y = r.r_float();
			Size_z = r.r_float();
			Scale_x = r.r_float();
			Scale_y = r.r_float();
			Scale_z = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Size_x);
			w.w_float(Size_y);
			w.w_float(Size_z);
			w.w_float(Scale_x);
			w.w_float(Scale_y);
			w.w_float(Scale_z);
		}

		public override uint GetId() { return 0x00000018; }
	}

	public class TargetRotateEpa: Epa
	{
		float Size_x, Size_y, Size_z, Rotate;

		/// <summary>
		/// Reads four floats, 16 bytes: three Size components, then Rotate.
		/// </summary>
		public TargetRotateEpa(Reader r) : base(r)
		{			
			Size_x = r.r_float();
			Size_y = r.r_float();
			Size_z = r.r_float();
			Rotate = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Size_x);
			w.w_float(Size_y);
			w.w_float(Size_z);
			w.w_float(Rotate);
		}

		public override uint GetId() { return 0x00000019; }
	}

	public class TargetVelocityEpa: Epa
	{
		float VelocityD_x, VelocityD_y, VelocityD_z, VelocityM;

		/// <summary>
		/// Reads four floats, 16 bytes: the three VelocityD components, then VelocityM.
		/// </summary>
		public TargetVelocityEpa(Reader r) : base(r)
		{
			VelocityD_x = r.r_float();
			VelocityD_y = r.r_float();
			VelocityD_z = r.r_float();
			VelocityM = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(VelocityD_x);
			w.w_float(VelocityD_y);
			w.w_float(VelocityD_z);
			w.w_float(VelocityM);
		}

		public override uint GetId() { return 0x0000001B; }
	}

	public class VortexEpa: Epa
	{
		float axis_x, axis_y, axis_z,
			center_x, center_y, center_z,
			Magnitude, Epsilon, MaxRadius;

		/// <summary>
		/// Reads nine floats, 36 bytes: axis x, y and z come before center x, y and z, followed by
		/// Magnitude, Epsilon and MaxRadius.
		/// </summary>
		public VortexEpa(Reader r) : base(r)
		{
			axis_x = r.r_float();
			axis_y = r.r_float();
			axis_z = r.r_float();
			center_x = r.r_float();
			center_y = r.r_float();
			center_z = r.r_float();
			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(axis_x);
			w.w_float(axis_y);
			w.w_float(axis_z);
			w.w_float(center_x);
			w.w_float(center_y);
			w.w_float(center_z);
			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}

		public override uint GetId() { return 0x0000001D; }
	}

	public class TurbulenceEpa: Epa
	{
		/// <summary>
		/// Frequency is held as a float although the stream stores it as a signed 32-bit integer.
		/// </summary>
		float Scale, Frequency, Octaves, MinScale, Spaciness, Time, Stepsize, Magnitude;

		public TurbulenceEpa(Reader r) : base(r)
		{
			Scale = r.r_float();
			// The integer is widened to float on read; whole values up to 16,777,216 in magnitude
			// come back unchanged.
			Frequency = r.r_s32();
			Octaves = r.r_float();
			MinScale = r.r_float();
			Spaciness = r.r_float();
			Time = r.r_float();
			Stepsize = r.r_float();
			Magnitude = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Scale);
			// Save casts back to int, so the four bytes written are an integer like those read and
			// not a float.
			w.w_s32((int)Frequency);
			w.w_float(Octaves);
			w.w_float(MinScale);
			w.w_float(Spaciness);
			w.w_float(Time);
			w.w_float(Stepsize);
			w.w_float(Magnitude);
		}

		public override uint GetId() { return 0x0000001e; }
	}

	public class ScatterEpa: Epa
	{
		float Center_x, Center_y, Center_z, Magnitude, Epsilon, MaxRadius;

		/// <summary>
		/// Reads six floats, 24 bytes, the same layout as OrbitPointEpa under a different id.
		/// </summary>
		public ScatterEpa(Reader r) : base(r)
		{
			Center_x = r.r_float();
			Center_y = r.r_float();
			Center_z = r.r_float();
			Magnitude = r.r_float();
			Epsilon = r.r_float();
			MaxRadius = r.r_float();
		}

		public override void Save(Writer w)
		{
			base.Save(w);
			w.w_float(Center_x);
			w.w_float(Center_y);
			w.w_float(Center_z);
			w.w_float(Magnitude);
			w.w_float(Epsilon);
			w.w_float(MaxRadius);
		}

		public override uint GetId() { return 0x0000001F; }
	}
}
