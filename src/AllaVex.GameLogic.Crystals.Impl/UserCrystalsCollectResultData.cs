/*
 * Carries the result of collecting crystals from a laboratory: one crystal pack, given as a color
 * and a count, plus the number of nano gems dropped with it.
 */
using AllaVex.GameLogic.Crystals.Api;

namespace AllaVex.GameLogic.Crystals.Impl
{

    internal class UserCrystalsCollectResultData : IUserCrystalsCollectResultData
    {
        #region implemented abstract members of IUserCrystalsCollectResultData

        public ICrystallPackData crystals { get; set; }

        public int nano_gems { get; set; }

        #endregion
    }


    public class CrystallPackData : ICrystallPackData
    {
        #region implemented abstract members of ICrystallPackData

        public ECrystallColor type { get; set; }

        public int count { get; set; }

        #endregion
    }
}
