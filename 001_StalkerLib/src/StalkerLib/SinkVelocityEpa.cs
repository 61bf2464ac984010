/*
 * Action id 20; keeps the next 42 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class SinkVelocityEpa : Epa
    {
        public SinkVelocityEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(42);
        }

        public override uint GetId()
        {
            return 20u;
        }
    }
}
