/*
 * Holds the price table for skipping waiting time. LoadData keeps the caller's callback and passes
 * itself to the server communicator. When loading completes, the intervals are sorted by TimeSkip
 * and the callback receives this object. GetCurrencyForTime then scans that sorted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using Assets.LanraRa.Utilities.DataManager.Models.api;

public class MSkipInterval
{
	public MSkipInterval(){}

	public MSkipInterval(int timeSkip, int currency)
	{
		TimeSkip = timeSkip;
		Currency = currency;
	}

	[JsonProperty("time_skip")]
	public int TimeSkip{get;set;}

	[JsonProperty("price")]
	public int Currency{ get; set; }
}


public class MSkipIntervalsData : ISkipIntervalsData, IGameBalanceData
{
	[JsonIgnore]
	private Action<IGameBalanceData> _gameBalanceUpdateCallback;

	[JsonProperty("skip_intervals")]
	public List<MSkipInterval> SkipIntervals { get; set; }

	[Inject]
	public IHardTutorial jHardTutorial { get; set; }

	/// <summary>
	/// Returns the price of the first interval whose TimeSkip is above the given time. With (60, 1)
	/// and (300, 5), 30 gives 1 and 120 gives 5, while 600 passes every interval and gets the last,
	/// 5. An empty list throws on the final index.
	/// </summary>
	public int GetCurrencyForTime(int timeInSeconds)
	{
		foreach (var s in SkipIntervals)
		{
			if (timeInSeconds < s.TimeSkip)
			{
				return s.Currency;
			}
		}

		return SkipIntervals[SkipIntervals.Count - 1].Currency;
	}

    public string DataHash { get; set; }
    public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
    {
		_gameBalanceUpdateCallback = callback;
		serverCommunicator.LoadSkipIntervalsBalanceData(this, OnIntervalsLoadedFromServer);
    }
    private void OnIntervalsLoadedFromServer()
	{
		SkipIntervals = SkipIntervals.OrderBy(interval => interval.TimeSkip).ToList();

		if (_gameBalanceUpdateCallback != null)
		{
			_gameBalanceUpdateCallback(this);
		}
	}
}
