/*
 * Action id 3; keeps just the single next byte from r as its parameters.
 */
namespace StalkerLib
{
    public class CopyVertexBEpa : Epa
    {
        public CopyVertexBEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(1);
        }

        public override uint GetId()
        {
            return 3u;
        }
    }
}
