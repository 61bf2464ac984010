/*
 * Action id 7; keeps the next 12 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class GravitateEpa : Epa
    {
        public GravitateEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(12);
        }

        public override uint GetId()
        {
            return 7u;
        }
    }
}
