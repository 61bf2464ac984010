/*
 * Action id 21; keeps the next 222 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class SourceEpa : Epa
    {
        public SourceEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(222);
        }

        public override uint GetId()
        {
            return 21u;
        }
    }
}
