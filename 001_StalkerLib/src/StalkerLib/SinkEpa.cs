/*
 * Action id 19; keeps the next 42 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class SinkEpa : Epa
    {
        public SinkEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(42);
        }

        public override uint GetId()
        {
            return 19u;
        }
    }
}
