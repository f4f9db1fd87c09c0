/*
 * Loads the gift card offers as a game-balance step and stores the list the server communicator
 * returns before reporting itself to the callback, which has no null check. GetItemByValue returns
 * the first offer whose currency price equals the value, or null when none matches.
 */
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

public class GiftCardItemsData : IGiftCardItemsData, IGameBalanceData
{
    public List<IGiftCardItem> GiftCardItems { get; set; }

    public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
    {
        serverCommunicator.LoadGiftCardItemsData(items =>
        {
            GiftCardItems = items;
            callback(this);
        });
    }

    public IGiftCardItem GetItemByValue(int value)
    {
        return GiftCardItems.FirstOrDefault(t => t.CurrencyPrice == value);
    }
    
    public string DataHash { get; set; }
}
