/*
 * Action id 25; keeps the next 16 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class TargetRotateEpa : Epa
    {
        public TargetRotateEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(16);
        }

        public override uint GetId()
        {
            return 25u;
        }
    }
}
