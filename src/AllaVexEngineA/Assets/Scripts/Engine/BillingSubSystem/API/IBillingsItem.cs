/*
 * Describes one purchasable billing entry: its typed identifier, name, store bundle id, premium
 * coin and bonus amounts, price text, linked IAPProduct and active flag.
 */
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using Prime31;
using System;
using System.Collections.Generic;

public interface IBillingsItem
{
    Id<IBillingsItem> Id
    {
        get;
        set;
    }

    string Name
    {
        get;
        set;
    }

    string IapBundleId
    {
        get;
        set;
    }

    int PremiumCoins
    {
        get;
        set;
    }

    string Price
    {
        get;
        set;
    }

    int NanoGemsBonus
    {
        get;
        set;
    }

    IAPProduct IapProduct
    {
        get;
        set;
    }

    bool IsActive
    {
        get;
        set;
    }

    /// <summary>
    /// The callback defaults to null, so a purchase can be started without passing a handler for
    /// its bool outcome.
    /// </summary>
    void PurchaseItem(Action<bool> callback = null);

    /// <summary>
    /// Here the callback is required; the caller also passes the receipt, a pair of signature and
    /// purchase JSON strings, and isDelayed.
    /// </summary>
    void ConfirmPurchase(Action<bool> callback, string receipt, KeyValuePair<string, string> signaturePurchaseJsonPair, bool isDelayed);
}
