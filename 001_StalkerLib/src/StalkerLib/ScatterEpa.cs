/*
 * Action id 31; keeps the next 25 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class ScatterEpa : Epa
    {
        public ScatterEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(25);
        }

        public override uint GetId()
        {
            return 31u;
        }
    }
}
