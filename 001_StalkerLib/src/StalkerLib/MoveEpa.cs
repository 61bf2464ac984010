/*
 * Action id 12; reads nothing beyond what the base constructor reads.
 */
namespace StalkerLib
{
    public class MoveEpa : Epa
    {
        public MoveEpa(Reader r) : base(r)
        {
        }

        public override uint GetId()
        {
            return 12u;
        }
    }
}
