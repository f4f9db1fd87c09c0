using System.Collections.Generic;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.SoftCurrencyStore
{
    /// <summary>
    /// Баланс пакетов монет банка (v1/game/coin-package).
    /// </summary>
    public interface ISoftCurrencyBundlesData : IGameBalanceData
    {
        List<ISoftCurrencyBundle> SoftCurrencyBundles { get; set; }
    }
}
