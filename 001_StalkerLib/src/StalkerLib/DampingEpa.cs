/*
 * Action id 4; keeps the next 20 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class DampingEpa : Epa
    {
        public DampingEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(20);
        }

        public override uint GetId()
        {
            return 4u;
        }
    }
}
