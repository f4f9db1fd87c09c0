using System;
using System.Collections.Generic;
using Assets.Scripts.GameLogic.DailyBonus.Impl;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace Assets.Scripts.GameLogic.DailyBonus.Api
{
    /// <summary>
    /// Баланс ежедневного бонуса (v1/game/daily-bonus): награды по дням и получение бонуса дня.
    /// </summary>
    public interface IDailyBonusBalanceData : IGameBalanceData
    {
        List<DailyBonusData> DailyBonusDatas { get; set; }

        void CollectDailyBonus(int day, Action onSuccess);

        DailyBonusData GetDailyBonusDataByDay(int day);
    }
}
