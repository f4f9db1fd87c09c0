/*
 * Holds the loaded CasinoData and exposes its awards and premium spin cost. SetData must be called
 * before any member is read.
 */
using System;
using System.Collections.Generic;

namespace AllaVex.GameLogic.Casino.Model
{
    public class UserCasino : IUserCasino
    {
        private CasinoData _data;
        public IList<CasinoAward> Awards => _data.Awards;
        public int PremiumSpinCost => _data.PremiumSpinCost;

        public void SetData(CasinoData data)
        {
            this._data = data;
        }

        /// <summary>
        /// Scans the awards in order and returns the first whose raw Type matches, or null when
        /// none does.
        /// </summary>
        public CasinoAward GetAward(int type)
        {
            for (int i = 0; i < _data.Awards.Count; i++)
            {
                var awardData = _data.Awards[i];
                if (awardData.Type == type)
                    return awardData;
            }

            return null;
        }
    }
}
