/*
 * Extends IGameBalanceData with gift card items and a lookup of one item by its integer value.
 */
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using System.Collections.Generic;

#region using

#endregion

public interface IGiftCardItemsData : IGameBalanceData
{
    List<IGiftCardItem> GiftCardItems
    {
        get;
        set;
    }

    IGiftCardItem GetItemByValue(int value);
}
