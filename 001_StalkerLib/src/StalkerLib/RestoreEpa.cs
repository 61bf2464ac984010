/*
 * Action id 18; keeps the next 4 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class RestoreEpa : Epa
    {
        public RestoreEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(4);
        }

        public override uint GetId()
        {
            return 18u;
        }
    }
}
