/*
 * Action id 29; keeps the next 37 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class VortexEpa : Epa
    {
        public VortexEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(37);
        }

        public override uint GetId()
        {
            return 29u;
        }
    }
}
