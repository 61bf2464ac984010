/*
 * Action id 15; keeps the next 41 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class RandomAccelEpa : Epa
    {
        public RandomAccelEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(41);
        }

        public override uint GetId()
        {
            return 15u;
        }
    }
}
