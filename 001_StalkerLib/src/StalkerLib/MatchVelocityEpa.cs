/*
 * Action id 11; keeps the next 12 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class MatchVelocityEpa : Epa
    {
        public MatchVelocityEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(12);
        }

        public override uint GetId()
        {
            return 11u;
        }
    }
}
