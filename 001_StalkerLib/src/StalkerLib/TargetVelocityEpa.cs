/*
 * Action id 27; keeps the next 17 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class TargetVelocityEpa : Epa
    {
        public TargetVelocityEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(17);
        }

        public override uint GetId()
        {
            return 27u;
        }
    }
}
