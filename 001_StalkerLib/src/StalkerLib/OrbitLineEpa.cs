/*
 * Action id 13; keeps the next 37 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class OrbitLineEpa : Epa
    {
        public OrbitLineEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(37);
        }

        public override uint GetId()
        {
            return 13u;
        }
    }
}
