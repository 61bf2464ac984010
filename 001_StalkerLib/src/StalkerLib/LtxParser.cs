/*
 * The constructor takes a file name and does nothing with it.
 */
namespace StalkerLib
{
    class LtxParser
    {
        public LtxParser(string filename)
        {
            
        }
    }
}
