/*
 * Action id 22; keeps the next 8 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class SpeedLimitEpa : Epa
    {
        public SpeedLimitEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(8);
        }

        public override uint GetId()
        {
            return 22u;
        }
    }
}
