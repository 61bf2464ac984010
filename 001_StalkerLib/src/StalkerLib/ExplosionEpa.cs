/*
 * Action id 5; keeps the next 33 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class ExplosionEpa : Epa
    {
        public ExplosionEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(33);
        }

        public override uint GetId()
        {
            return 5u;
        }
    }
}
