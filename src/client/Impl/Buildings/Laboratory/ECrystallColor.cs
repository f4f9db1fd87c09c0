/*
 * Lists crystal colours with fixed int values, NONE being zero.
 */
namespace AllaVex.GameLogic.Crystals.Impl
{
    public enum ECrystallColor
    {
        NONE = 0,
        CRYSTAL_RED = 1,
        CRYSTAL_GREEN = 2,
        CRYSTAL_BLUE = 3,
        UNDEFINED = 745
    }
}
