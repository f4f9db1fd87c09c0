/*
 * Loads the billing items from the server. If billing is supported, it then asks the IAP manager
 * for the store products that match their bundle ids. Each item is marked active and given its
 * product, or marked inactive when no product matches. The callback gets this object whether
 * billing is unsupported or the products have loaded; in the latter case pending unconsumed
 * purchases are consumed first.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Newtonsoft.Json;
using AllaVex.GameLogic.Iap.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Prime31;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

#endregion

public class BillingsItemsData : IBillingsItemsData
{
  [JsonProperty("purchases")] public List<IBillingsItem> BillingItems { get; set; }

  public IBillingsItem GetItemById(Id<IBillingsItem> id)
  {
    // Returns null when no item has the id.
    return BillingItems.FirstOrDefault(item => item.Id == id);
  }

  [JsonIgnore] public string DataHash { get; set; }

  [Inject] public IIapManager IapManager { get; set; }
  [Inject] public IDebug Debug { get; set; }

  public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
  {
    serverCommunicator.LoadBillingsItemsData(this, data =>
    {
      BillingItems = data.BillingItems;
      var iapIds = BillingItems.Select(monetizationItem => monetizationItem.IapBundleId).ToList();

      // Without billing support the items' IsActive and IapProduct are left untouched and no
      // product list is requested.
      if (! IapManager.IsBillingSupported)
      {
        Debug.LogWarning("Billing not supported, can't loading product list", false);
        callback(this);
        return;
      }

      IapManager.LoadProductList(iapIds, activeItems =>
      {
        foreach (var monetizationItem in BillingItems)
        {
          var product = activeItems.Find(curr => curr.productId == monetizationItem.IapBundleId);

          if (product == null)
          {
            monetizationItem.IsActive = false;
          }
          else
          {
            monetizationItem.IsActive = true;
            monetizationItem.IapProduct = product;
          }
        }

        IapManager.ConsumeNotConsumedItems();
        callback(this);
      });
    });
  }
}
