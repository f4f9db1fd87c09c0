/*
 * Extends IGameBalanceData with the list of billing items and a lookup of a single item by its
 * typed Id.
 */
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using System.Collections.Generic;

public interface IBillingsItemsData
: IGameBalanceData
{
    List<IBillingsItem> BillingItems
    {
        get;
        set;
    }

    IBillingsItem GetItemById(Assets.LanraRa.Utilities.Id<IBillingsItem> id);
}
