/*
 * Action id 6; keeps the next 12 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class FollowEpa : Epa
    {
        public FollowEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(12);
        }

        public override uint GetId()
        {
            return 6u;
        }
    }
}
