/*
 * Pairs one crystal colour with a settable count, as used in collect results.
 */
using AllaVex.GameLogic.Crystals.Impl;

namespace AllaVex.GameLogic.Crystals.Api
{
    public interface ICrystallPackData
    {
        ECrystallColor type { get; set; }
        int count { get; set; }
    }
}
