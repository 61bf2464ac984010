/*
 * Action id 24; keeps the next 24 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class TargetSizeEpa : Epa
    {
        public TargetSizeEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(24);
        }

        public override uint GetId()
        {
            return 24u;
        }
    }
}
