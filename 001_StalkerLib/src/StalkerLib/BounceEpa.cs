/*
 * Action id 1; keeps the next 53 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class BounceEpa : Epa
    {
        public BounceEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(53);
        }

        public override uint GetId()
        {
            return 1u;
        }
    }
}
