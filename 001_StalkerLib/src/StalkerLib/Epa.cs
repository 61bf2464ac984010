/*
 * Base record reading version, name and a flag word (bit 0 Enabled, bit 1 Draw) from a Reader;
 * Save writes them back in that order, then buf if set.
 */
using System;

namespace StalkerLib
{
	public abstract class Epa
	{
		public uint Version;
		protected string Name;
		protected bool Draw;
		public bool Enabled;
		
		protected byte[] buf;
		
		public abstract uint GetId();

		public Epa(Reader r)
		{
			Version = r.r_u32();
			Name = r.r_sz();

			uint f = r.r_u32();

			Enabled = ((f & 1) != 0);
			Draw = ((f & 2) != 0);
		}
		 
		public virtual void Save(Writer w)
		{
			w.w_u32(Version);
			w.w_sz(Name);

			uint f = 0;
			if(Enabled) f |= 1;
			if(Draw) f |= 2;

			w.w_u32(f);

			if(buf != null)
				w.w_bytes(buf);
		}

		public virtual void UpgradeToVersion(uint version)
		{
			
		}
	}
}
