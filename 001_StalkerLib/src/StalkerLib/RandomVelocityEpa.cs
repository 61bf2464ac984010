/*
 * Action id 17; keeps the next 41 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class RandomVelocityEpa : Epa
    {
        public RandomVelocityEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(41);
        }

        public override uint GetId()
        {
            return 17u;
        }
    }
}
