/*
 * Action id 8; keeps the next 13 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class GravityEpa : Epa
    {
        public GravityEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(13);
        }

        public override uint GetId()
        {
            return 8u;
        }
    }
}
