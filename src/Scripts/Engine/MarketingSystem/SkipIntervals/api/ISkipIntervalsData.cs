/*
 * Balance data that maps a duration in seconds to a currency amount.
 */
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

#region using

#endregion

public interface ISkipIntervalsData
:IGameBalanceData
{
    int GetCurrencyForTime(int timeInSeconds);
}
