/*
 * Declares casino state with read-only awards, a premium spin cost, a data setter and award lookup
 * by int type.
 */
using System.Collections.Generic;

namespace AllaVex.GameLogic.Casino.Model
{
    public interface IUserCasino
    {
        IList<CasinoAward> Awards { get;}

        int PremiumSpinCost { get; }

        void SetData(CasinoData data);
        CasinoAward GetAward(int type);
    }
}
