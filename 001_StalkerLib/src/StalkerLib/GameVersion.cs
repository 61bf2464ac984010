/*
 * Lists the game releases; Unknown comes first, so it is the default value.
 */
namespace StalkerLib
{
    public enum GameVersion
    {
        Unknown,
        SoC,
        Cs,
        CoP,
    }
}
