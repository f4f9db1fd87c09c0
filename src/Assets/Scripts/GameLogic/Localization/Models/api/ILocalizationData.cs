/*
 * Localization balance data, extending the game-balance contract with the list of per-language
 * data sets.
 */
namespace AllaVex.GameLogic.Localization.Models.api
{
    using System.Collections.Generic;
    using GameLogic.StartApplicationSequence.Models.api;
    using AllaVex.GameLogic.Localization.Models.impl;

    public interface ILocalizationData : IGameBalanceData
    {
        List<LanguageData> LanguageDatas { get; set; }
    }
}
