/*
 * Action id 0; keeps the next 53 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class AvoidEpa : Epa
    {
        public AvoidEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(53);
        }

        public override uint GetId()
        {
            return 0u;
        }
    }
}
