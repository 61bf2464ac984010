/*
 * Action id 9; keeps the next 65 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class JetEpa : Epa
    {
        public JetEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(65);
        }

        public override uint GetId()
        {
            return 9u;
        }
    }
}
