/*
 * Action id 10; keeps the next 5 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class KillOldEpa : Epa
    {
        public KillOldEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(5);
        }

        public override uint GetId()
        {
            return 10u;
        }
    }
}
