using StalkerLib.GameGraph3;

namespace StalkerLib.GameGraph3 {
    internal class AiVersion {
        public const int AI_VERSION_9 = 9;
        public const int AI_VERSION_10 = 10;
    }
}
