/*
 * Action id 23 whose 20 raw bytes are followed by two floats when Version is above 0; version 0
 * input gets the defaults 0 and 1 instead. Save writes version, name, a flag word (1 for Enabled,
 * 2 for Draw), the bytes, then the floats only for a nonzero version, so raising Version through
 * UpgradeToVersion makes the defaults get written.
 */
namespace StalkerLib
{
    public class TargetColorEpa : Epa
    {
        float f4, f5;
        public TargetColorEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(20);
            if (Version > 0U)
            {
                f4 = r.r_float();
                f5 = r.r_float();
            }
            else
            {
                f4 = 0f;
                f5 = 1f;
            }
        }

        public override uint GetId()
        {
            return 23u;
        }

        public override void Save(Writer w)
        {
            w.w_u32(Version);
            w.w_sz(Name);
            uint flags = 0;
            if (Enabled) flags |= 1;
            if (Draw) flags |= 2;
            w.w_u32(flags);
            w.w_bytes(buf);
            if (Version > 0U)
            {
                w.w_float(f4);
                w.w_float(f5);
            }
        }

        public override void UpgradeToVersion(uint version)
        {
            Version = version;
        }
    }
}
