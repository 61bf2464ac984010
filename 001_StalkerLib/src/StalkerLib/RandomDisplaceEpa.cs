/*
 * Action id 16; keeps the next 41 bytes from r as raw parameters.
 */
namespace StalkerLib
{
    public class RandomDisplaceEpa : Epa
    {
        public RandomDisplaceEpa(Reader r) : base(r)
        {
            buf = r.r_bytes(41);
        }

        public override uint GetId()
        {
            return 16u;
        }
    }
}
