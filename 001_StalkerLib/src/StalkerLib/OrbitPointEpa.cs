/*
 * Action id 14; keeps the next 25 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class OrbitPointEpa : Epa
    {
        public OrbitPointEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(25);
        }

        public override uint GetId()
        {
            return 14u;
        }
    }
}
