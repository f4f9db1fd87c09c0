using System;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Assets.LanraRa.Utilities.DataManager.Models.api;

namespace AllaVex.GameLogic.StartApplicationSequence.Models.api
{
	/// <summary>
	/// A part of the game balance that CommandLoadGameBalance loads from its <c>v1/game/...</c> route.
	/// LoadData asks the server communicator for the data (or takes the locally kept copy) and calls
	/// <paramref name="callback"/> with itself once the data is in. DataHash is the server's hash (ETag) of the data kept.
	/// </summary>
	public interface IGameBalanceData
	{
		string DataHash { get; set; }

		void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback);
	}
}
