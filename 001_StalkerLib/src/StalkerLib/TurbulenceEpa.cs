/*
 * Action id 30; keeps the next 28 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class TurbulenceEpa : Epa
    {
        public TurbulenceEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(28);
        }

        public override uint GetId()
        {
            return 30u;
        }
    }
}
