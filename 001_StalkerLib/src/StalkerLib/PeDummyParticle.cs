/*
 * Parses and writes one particle effect stored as a sequence of indexed sub-chunks. The
 * constructor first keeps the whole raw body, then makes two passes over the same reader: one to
 * find the editor action list, and one to dispatch every chunk by index into typed fields. The
 * editor list must be read first because decoding the runtime action list needs each editor
 * entry's Enabled flag and Version. Save writes the same chunks back, each optional one only when
 * its field is set. Two factories map numeric action ids to runtime action and editor action
 * classes.
 */
using System;

namespace StalkerLib
{
	public class PeDummyParticle: DummyParticle
	{
		/// <summary>
		/// Chunk indices used both when reading and when writing. The load loop dispatches on these
		/// values, so chunks may appear in any order in the input.
		/// </summary>
		private const int PED_CHUNK_VERSION				= 0x0001;
		private const int PED_CHUNK_NAME				= 0x0002;
		private const int PED_CHUNK_EFFECTDATA			= 0x0003;
		private const int PED_CHUNK_ACTIONS				= 0x0004;
		private const int PED_CHUNK_UNKNOWN   			= 0x0005;
		private const int PED_CHUNK_FRAME				= 0x0006;
		private const int PED_CHUNK_SPRITE				= 0x0007;
		private const int PED_CHUNK_TIMELIMIT	 		= 0x0008;

		private const int PED_CHUNK_COLLISION			= 0x0021;
		private const int PED_CHUNK_VEL_SCALE			= 0x0022;

		private const int PED_CHUNK_INFO				= 0x0023;
		private const int PED_CHUNK_ACTIONS_IN_EDITOR	= 0x0024;
		
		private const int PED_CHUNK_ALIGN_TO_PATH		= 0x0025;// Align to path
		
		VersionInfo Info;
		uint MaxParticles;

		public ParticleAction[] Actions;

		FrameInfo Frame;

		public Epa[] EditorActions;

		Unknown1Chunk Unknown1;
		SpriteChunk Sprite;

		TimeLimitChunk TimeLimit;
		AlignToPathChunk AlignToPath;

		CollisionChunk Collision;

		VelocityScaleChunk VelocityScale;

		/// <summary>
		/// The reader is expected to cover exactly one effect, since its full remaining size is
		/// copied into Body.
		/// </summary>
		public PeDummyParticle(Reader r)
		{
			long start = r.r_tell();

			// The raw bytes of the whole effect are kept before any parsing, including chunks the
			// switch below ignores.
			Body = r.r_bytes((int)r.size());
			
			// Reading Body moved the position to the end, so it is rewound before chunks can be
			// opened.
			r.r_seek(start);

			// Save writes the editor action chunk last, so it is located by index up front rather
			// than met at the end of the main loop.
			Chunk c = r.open_chunk(PED_CHUNK_ACTIONS_IN_EDITOR);

			if(c != null)
			{
				uint ActionCount = c.Reader.r_u32();
				EditorActions = new Epa[ActionCount];

				for(int i = 0; i < ActionCount; ++i)
				{
					uint ActionType = c.Reader.r_u32();
					// An unknown id, or the copy-vertex-A id, yields null and aborts loading with
					// an exception.
					EditorActions[i] = CreateEpa(ActionType, c.Reader);

					if(EditorActions[i] == null)
						throw new Exception("unknown action type");
				}
			}


			// Rewind again so the main loop sees every chunk from the start.
			r.r_seek(start);


			while((c = r.open_chunk()) != null) 
			{ 
				switch(c.Index) 
				{	
					case PED_CHUNK_VERSION:
						Type = c.Reader.r_u16();
						break;

					case PED_CHUNK_NAME:
						Name = c.Reader.r_sz();
						break;

					case PED_CHUNK_INFO:
						Info = new VersionInfo(c.Reader);
						break;

					case PED_CHUNK_EFFECTDATA:
						MaxParticles = c.Reader.r_u32();
						break;

					case PED_CHUNK_ACTIONS:
					{
						uint ActionCount = c.Reader.r_u32();
					
						Actions = new ParticleAction[ActionCount];

						// j counts runtime actions and i walks the editor list; both start at 0.
						// Example: editor entries [enabled, disabled, enabled] and ActionCount 2
						// decode action 0 with entry 0, then skip entry 1 and decode action 1 with
						// entry 2.
						for(int i = 0, j = 0; j < ActionCount; ++i)
						{
							// Disabled editor entries have no runtime action stored, so they are
							// skipped. Each runtime action needs an enabled editor entry at a
							// later position, or the index runs past the array.
							while(EditorActions != null && EditorActions[i].Enabled == false)
								i++;

							uint ActionType = c.Reader.r_u32();
							// Without an editor chunk every action is built with version 0. Only
							// the target-colour action uses this value.
							Actions[j] = CreateParticleAction(ActionType, c.Reader, EditorActions != null ? EditorActions[i].Version : 0);

							if(Actions[j] == null)
								throw new Exception("unknown action type");

							j++;
						}
					}
						break;

					case PED_CHUNK_UNKNOWN:
						Unknown1 = new Unknown1Chunk(c.Reader);
						break;


					case PED_CHUNK_SPRITE:
						Sprite = new SpriteChunk(c.Reader);
						break;

					case PED_CHUNK_FRAME:
						Frame = new FrameInfo(c.Reader);
						break;
						
					// This chunk was already parsed in the first pass, so it is only closed here.
					case PED_CHUNK_ACTIONS_IN_EDITOR:
						c.Close(false);
						break;
						
					case PED_CHUNK_TIMELIMIT:
						TimeLimit = new TimeLimitChunk(c.Reader);
						break;

					case PED_CHUNK_ALIGN_TO_PATH:
						AlignToPath = new AlignToPathChunk(c.Reader);
						break;

					case PED_CHUNK_COLLISION:
						Collision = new CollisionChunk(c.Reader);
						break;

					case PED_CHUNK_VEL_SCALE:
						VelocityScale = new VelocityScaleChunk(c.Reader);
						break;

					// Unrecognised chunk indices are skipped. Their bytes survive only in Body,
					// not in the typed fields.
					default:

						break;
				}
				c.Close(); 
			} 
		}

		/// <summary>
		/// Version, name and effect data chunks are always written, and every other chunk only when
		/// its field is non-null. The editor action chunk goes last, which the constructor's first
		/// pass accounts for.
		/// </summary>
		public override void Save(Writer w)
		{
			w.open_chunk(PED_CHUNK_VERSION);
			w.w_u16(Type);
			w.close_chunk();

			w.open_chunk(PED_CHUNK_NAME);
			w.w_sz(Name);
			w.close_chunk();

			// Fields whose chunk was absent on load stay null, so skipping them reproduces the
			// original set of chunks.
			if(Info != null)
			{
				w.open_chunk(PED_CHUNK_INFO);
				Info.Save(w);
				w.close_chunk();
			}

			w.open_chunk(PED_CHUNK_EFFECTDATA);
			w.w_u32(MaxParticles);
			w.close_chunk();

			if(Actions != null)
			{
				w.open_chunk(PED_CHUNK_ACTIONS);
				{
					// The layout mirrors the loader: a count, then for each action its id followed
					// by its own payload.
					w.w_u32((uint)Actions.Length);

					for(int i = 0; i < Actions.Length; ++i)
					{
						w.w_u32(Actions[i].GetId());
						Actions[i].Save(w);
					}
				}
				w.close_chunk();
			}

			if(Unknown1 != null)
			{
				w.open_chunk(PED_CHUNK_UNKNOWN);
				Unknown1.Save(w);
				w.close_chunk();
			}

			if(Sprite != null)
			{
				w.open_chunk(PED_CHUNK_SPRITE);
				Sprite.Save(w);
				w.close_chunk();
			}

			if(Frame != null)
			{
				w.open_chunk(PED_CHUNK_FRAME);
				Frame.Save(w);
				w.close_chunk();
			}

			if(TimeLimit != null)
			{
				w.open_chunk(PED_CHUNK_TIMELIMIT);
				TimeLimit.Save(w);
				w.close_chunk();
			}

			if(Collision != null)
			{
				w.open_chunk(PED_CHUNK_COLLISION);
				Collision.Save(w);
				w.close_chunk();

			}

			if(VelocityScale != null)
			{
				w.open_chunk(PED_CHUNK_VEL_SCALE);
				VelocityScale.Save(w);
				w.close_chunk();
			}


			if(AlignToPath != null)
			{
				w.open_chunk(PED_CHUNK_ALIGN_TO_PATH);
				AlignToPath.Save(w);
				w.close_chunk();

			}
			

			// The editor list is written with its own count, independent of the runtime action
			// count. On load the two are linked only through the Enabled flags.
			if(EditorActions != null)
			{
				w.open_chunk(PED_CHUNK_ACTIONS_IN_EDITOR);
				{
					w.w_u32((uint)EditorActions.Length);

					for(int i = 0; i < EditorActions.Length; ++i)
					{
						w.w_u32(EditorActions[i].GetId());
						EditorActions[i].Save(w);
					}
				}
				w.close_chunk();

			}
		}

		/// <summary>
		/// Maps a runtime action id to a class that reads its payload from r. It returns null for
		/// the copy-vertex-A id and for any id above the scatter id, and the caller treats null as
		/// an error.
		/// </summary>
		private ParticleAction CreateParticleAction(uint id, Reader r, uint version)
		{
			const uint A_AVOID				=0x00000000;
			const uint A_BOUNCE				= 0x00000001;
			
			const uint A_COPY_VERTEX_A		= 0x00000002;
			
			const uint A_COPY_VERTEX_B		= 0x00000003;
			const uint A_DAMPING			= 0x00000004;
			const uint A_EXPLOSION			= 0x00000005;
			const uint A_FOLLOW				= 0x00000006;
			const uint A_GRAVITATE			= 0x00000007;
			const uint A_GRAVITY			= 0x00000008;
			const uint A_JET				= 0x00000009;
			const uint A_KILLOLD			= 0x0000000A;
			const uint A_MATCHVELOCITY		= 0x0000000B;
			const uint A_MOVE				= 0x0000000C;
			const uint A_ORBIT_LINE			= 0x0000000D;
			const uint A_ORBIT_POINT		= 0x0000000E;
			const uint A_RANDOM_ACCEL		= 0x0000000F;
			const uint A_RANDOM_DISPLACE	= 0x00000010;
			const uint A_RANDOM_VELOCITY	= 0x00000011;
			const uint A_RESTORE			= 0x00000012;
			const uint A_SINK				= 0x00000013;
			const uint A_SINK_VELOCITY		= 0x00000014;
			const uint A_SOURCE				= 0x00000015;
			const uint A_SPEED_LIMIT		= 0x00000016;
			const uint A_TARGET_COLOR		= 0x00000017;
			const uint A_TARGET_SIZE		= 0x00000018;
			const uint A_TARGET_ROT_A		= 0x00000019;
			const uint A_TARGET_ROT_B		= 0x0000001A;
			const uint A_TARGET_VELOCITY	= 0x0000001B;
			const uint A_TARGET_VELOCITY_D	= 0x0000001C;
			const uint A_VORTEX				= 0x0000001D;
			const uint A_TURBULENCE			= 0x0000001E;
			const uint A_SCATTER			= 0x0000001F;

			switch(id)
			{
				case A_AVOID:
					return new AvoidParticleAction(r);

				case A_BOUNCE:
					return new BounceParticleAction(r);

				case A_COPY_VERTEX_A:
					return null;

				case A_COPY_VERTEX_B:
					return new CopyVertexBParticleAction(r);

				case A_DAMPING:
					return new DampingParticleAction(r);

				case A_EXPLOSION:
					return new ExplosionParticleAction(r);

				case A_FOLLOW:
					return new FollowParticleAction(r);

				case A_GRAVITATE:
					return new GravitateParticleAction(r);

				case A_GRAVITY:
					return new GravityParticleAction(r);

				case A_JET:
					return new JetParticleAction(r);

				case A_KILLOLD:
					return new KillOldParticleAction(r);

				case A_MATCHVELOCITY: 
					return new MatchVelocityParticleAction(r);

				case A_MOVE:
					return new MoveParticleAction(r);

				case A_ORBIT_LINE:
					return new OrbitLineParticleAction(r);

				case A_ORBIT_POINT:
					return new OrbitPointParticleAction(r);

				case A_RANDOM_ACCEL:
					return new RandomAccelParticleAction(r);

				case A_RANDOM_DISPLACE:
					return new RandomDisplaceParticleAction(r);

				case A_RANDOM_VELOCITY:
					return new RandomVelocityParticleAction(r);

				case A_RESTORE:
					return new RestoreParticleAction(r);

				case A_SINK:
					return new SinkParticleAction(r);

				case A_SINK_VELOCITY: 
					return new SinkVelocityParticleAction(r);

				case A_SOURCE:
					return new SourceParticleAction(r);

				case A_SPEED_LIMIT:
					return new SpeedLimitParticleAction(r);

				// Only this action takes the version from the matching editor entry.
				case A_TARGET_COLOR:
					return new TargetColorParticleAction(r, version);

				case A_TARGET_SIZE:
					return new TargetSizeParticleAction(r);

				// Both rotation ids, and both target-velocity ids below, build the same class.
				case A_TARGET_ROT_A:
					return new TargetRotateParticleAction(r);

				case A_TARGET_ROT_B:
					return new TargetRotateParticleAction(r);

				case A_TARGET_VELOCITY:
					return new TargetVelocityParticleAction(r);

				case A_TARGET_VELOCITY_D: 
					return new TargetVelocityParticleAction(r);

				case A_VORTEX:
					return new VortexParticleAction(r);

				case A_TURBULENCE: 
					return new TurbulenceParticleAction(r);

				case A_SCATTER:
					return new ScatterParticleAction(r);

				default:
					break;
			}

			return null;
		}

		/// <summary>
		/// Parallel to CreateParticleAction for editor entries, with the same ids, the same null
		/// cases and the same shared classes, but no version argument.
		/// </summary>
		private Epa CreateEpa(uint id, Reader r)
		{
			const uint A_AVOID				=0x00000000;
			const uint A_BOUNCE				= 0x00000001;
			
			const uint A_COPY_VERTEX_A		= 0x00000002;
			
			const uint A_COPY_VERTEX_B		= 0x00000003;
			const uint A_DAMPING			= 0x00000004;
			const uint A_EXPLOSION			= 0x00000005;
			const uint A_FOLLOW				= 0x00000006;
			const uint A_GRAVITATE			= 0x00000007;
			const uint A_GRAVITY			= 0x00000008;
			const uint A_JET				= 0x00000009;
			const uint A_KILLOLD			= 0x0000000A;
			const uint A_MATCHVELOCITY		= 0x0000000B;
			const uint A_MOVE				= 0x0000000C;
			const uint A_ORBIT_LINE			= 0x0000000D;
			const uint A_ORBIT_POINT		= 0x0000000E;
			const uint A_RANDOM_ACCEL		= 0x0000000F;
			const uint A_RANDOM_DISPLACE	= 0x00000010;
			const uint A_RANDOM_VELOCITY	= 0x00000011;
			const uint A_RESTORE			= 0x00000012;
			const uint A_SINK				= 0x00000013;
			const uint A_SINK_VELOCITY		= 0x00000014;
			const uint A_SOURCE				= 0x00000015;
			const uint A_SPEED_LIMIT		= 0x00000016;
			const uint A_TARGET_COLOR		= 0x00000017;
			const uint A_TARGET_SIZE		= 0x00000018;
			const uint A_TARGET_ROT_A		= 0x00000019;
			const uint A_TARGET_ROT_B		= 0x0000001A;
			const uint A_TARGET_VELOCITY	= 0x0000001B;
			const uint A_TARGET_VELOCITY_D	= 0x0000001C;
			const uint A_VORTEX				= 0x0000001D;
			const uint A_TURBULENCE			= 0x0000001E;
			const uint A_SCATTER			= 0x0000001F;

			switch(id)
			{
				case A_AVOID:
					return new AvoidEpa(r);

				case A_BOUNCE:
					return new BounceEpa(r);

				// The copy-vertex-A id has no editor class, so the constructor's first pass throws
				// on it.
				case A_COPY_VERTEX_A:
					return null;

				case A_COPY_VERTEX_B:
					return new CopyVertexBEpa(r);

				case A_DAMPING:
					return new DampingEpa(r);

				case A_EXPLOSION:
					return new ExplosionEpa(r);

				case A_FOLLOW:
					return new FollowEpa(r);

				case A_GRAVITATE:
					return new GravitateEpa(r);

				case A_GRAVITY:
					return new GravityEpa(r);

				case A_JET:
					return new JetEpa(r);

				case A_KILLOLD:
					return new KillOldEpa(r);

				case A_MATCHVELOCITY: 
					return new MatchVelocityEpa(r);

				case A_MOVE:
					return new MoveEpa(r);

				case A_ORBIT_LINE:
					return new OrbitLineEpa(r);

				case A_ORBIT_POINT:
					return new OrbitPointEpa(r);

				case A_RANDOM_ACCEL:
					return new RandomAccelEpa(r);

				case A_RANDOM_DISPLACE:
					return new RandomDisplaceEpa(r);

				case A_RANDOM_VELOCITY:
					return new RandomVelocityEpa(r);

				case A_RESTORE:
					return new RestoreEpa(r);

				case A_SINK:
					return new SinkEpa(r);

				case A_SINK_VELOCITY: 
					return new SinkVelocityEpa(r);

				case A_SOURCE:
					return new SourceEpa(r);

				case A_SPEED_LIMIT:
					return new SpeedLimitEpa(r);

				case A_TARGET_COLOR:
					return new TargetColorEpa(r);

				case A_TARGET_SIZE:
					return new TargetSizeEpa(r);

				case A_TARGET_ROT_A:
					return new TargetRotateEpa(r);

				case A_TARGET_ROT_B:
					return new TargetRotateEpa(r);

				case A_TARGET_VELOCITY:
					return new TargetVelocityEpa(r);

				case A_TARGET_VELOCITY_D: 
					return new TargetVelocityEpa(r);

				case A_VORTEX:
					return new VortexEpa(r);

				case A_TURBULENCE: 
					return new TurbulenceEpa(r);

				case A_SCATTER:
					return new ScatterEpa(r);

				default:
					break;
			}

			return null;
		}

	}
}
