/*
 * Named constants for the graph format versions the readers switch on.
 */
namespace StalkerLib
{
    internal class AiVersion
    {
        public const int AI_VERSION_3 = 3;

        public const int AI_VERSION_8 = 8;

        public const int AI_VERSION_9 = 9;

        public const int AI_VERSION_10 = 10;
    }
}
