/*
 * Carries one premium pack read from JSON, with store and game services filled in by injection,
 * and buys it in two asynchronous steps. PurchaseItem asks the store, and on success passes the
 * receipt and signature pair to ConfirmPurchase. ConfirmPurchase asks the game server and, when it
 * accepts, consumes the store product and credits the coins and any nano gems. ConfirmPurchase can
 * also be called on its own with isDelayed set, which changes only the log text. On every path
 * shown, the optional callback is called once, with true only when the server accepts.
 */
#region

using System;
using System.Collections.Generic;

using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using AllaVex.GameLogic.Iap.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Prime31;

#endregion

/// <summary>
/// A pack of premium coins sold for real money (a purchase of the bank's hard tab):
/// bought through the store (IIapManager), confirmed by the game server, then credited to the player.
/// </summary>
public class BillingsItem : IBillingsItem
{
  [JsonProperty("id")] public Id<IBillingsItem> Id { get; set; }

  [JsonProperty("name")] public string Name { get; set; }

  [JsonProperty("bundle_id")] public string IapBundleId { get; set; }

  [JsonProperty("premium_coins")] public int PremiumCoins { get; set; }

  [JsonProperty("price")] public string Price { get; set; }

  [JsonProperty("nano_gems")] public int NanoGemsBonus { get; set; }

  [JsonIgnore] public IAPProduct IapProduct { get; set; }

  /// <summary>
  /// Not read from JSON and false until other code sets it; while false, PurchaseItem stops at once
  /// with callback(false).
  /// </summary>
  [JsonIgnore] public bool IsActive { get; set; }

  /// <summary>
  /// These are set only when the object is created through the injector, or by hand; a BillingsItem
  /// made with new has them null.
  /// </summary>
  [Inject] public IIapManager jIapManager { get; set; }
  [Inject] public IServerCommunicator jServerCommunicator { get; set; }
  [Inject] public IPlayerProfile jPlayerProfile { get; set; }
  [Inject] public IDebug jDebug { get; set; }

  public void PurchaseItem(Action<bool> callback = null)
  {
    if (!IsActive)
    {
      jDebug.LogWarning("[BILLING] item " + IapBundleId + " is not available in the store", false);
      if (callback != null) callback(false);
      return;
    }

    jIapManager.BuyItem(IapBundleId, (error, productId, receipt, signaturePurchaseJsonPair) =>
    {
      if (error != BillingError.None)
      {
        jDebug.Log("[BILLING] purchase of " + IapBundleId + " failed: " + error, false);
        if (callback != null) callback(false);
        return;
      }

      ConfirmPurchase(callback, receipt, signaturePurchaseJsonPair, false);
    });
  }

  public void ConfirmPurchase(Action<bool> callback, string receipt, KeyValuePair<string, string> signaturePurchaseJsonPair, bool isDelayed)
  {
    jServerCommunicator.PurchaseBillingItem(Id, receipt, signaturePurchaseJsonPair, (result, isVerified, nanoGems) =>
    {
      if (result)
      {
        // The product is consumed only after the server accepts. The nano gems credited come from
        // the server's answer, not from NanoGemsBonus.
        jIapManager.ConsumeProduct(IapBundleId);
        jPlayerProfile.PlayerResources.AddHardCurrency(PremiumCoins);
        if (nanoGems > 0)
        {
          jPlayerProfile.PlayerResources.AddNanoGems(nanoGems);
        }

        jDebug.Log("[BILLING] " + (isDelayed ? "delayed " : string.Empty) + "purchase of " + IapBundleId + " confirmed: +" + PremiumCoins + " premium coins, +" + nanoGems + " nano gems", false);
      }
      else
      {
        jDebug.LogWarning("[BILLING] purchase of " + IapBundleId + (isVerified ? " was not accepted by the server" : " has an invalid receipt"), false);
      }

      if (callback != null) callback(result);
    },
    () =>
    {
      jDebug.LogWarning("[BILLING] confirmation of " + IapBundleId + " failed", false);
      if (callback != null) callback(false);
    });
  }
}
