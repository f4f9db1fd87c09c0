/*
 * Loads the game balance data at startup. It gathers a locally stored hash for each balance
 * endpoint and sends them all to the server in one hashes request. In that request's callback it
 * records the returned hashes on the local request entries, then starts every balance object's own
 * load. The command stays retained across these asynchronous calls and is released only after each
 * of the fourteen primary data objects has reported through OnUpdateBalanceDataFromServer. The six
 * secondary objects load with an empty callback and do not hold the command. Init must run first,
 * since it builds both lists and the endpoint map that Execute walks.
 */
using Assets.LanraRa.ServerCommunication.Models;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Assets.Scripts.GameLogic.DailyBonus.Api;
using AllaVex.Engine.Utilities.AssetBundles.api;
using AllaVex.GameLogic.Achievements.api;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.Localization.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.SoftCurrencyStore;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using Newtonsoft.Json;
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;

public class CommandLoadGameBalance : Command
{
  /// <summary>
  /// Maps each relative endpoint path to the data object it fills. Its keys are sent in UrlEtags
  /// without a leading slash, while local lookups prepend one.
  /// </summary>
  private Dictionary<string, IGameBalanceData> urlObjectData = new Dictionary<string, IGameBalanceData>();
  private CommandLoadGameBalance.UrlEtags clienUrlEtags = new CommandLoadGameBalance.UrlEtags();
  /// <summary>
  /// Objects whose completion gates Release. _loadedData collects them as they report.
  /// </summary>
  private List<IGameBalanceData> _primaryGameBalance;
  private List<IGameBalanceData> _secondaryGameBalance;
  /// <summary>
  /// Distinct primary objects that have reported so far. It is created anew inside the hashes
  /// callback before any load starts, so the report handler never sees it null.
  /// </summary>
  private List<IGameBalanceData> _loadedData;
  private int _notUpdatedData;

  [Inject]
  public IServerCommunicator ServerCommunicator { get; set; }

  [Inject]
  public ILocalDataManager LocalDataManager { get; set; }

  [Inject]
  public PushNotificationsManager jPushNotificationsManager { get; set; }

  [Inject]
  public IUserLevelsData UserUserLevelsData { get; set; }

  [Inject]
  public IBusinessSectorsData BusinessSectorsData { get; set; }

  [Inject]
  public IMapObjectsData MapObjectsData { get; set; }

  [Inject]
  public IProductsData ProductsData { get; set; }

  [Inject]
  public IAuctionConfigData AuctionConfigData { get; set; }

  [Inject]
  public IProductCategoryData ProductCategoryData { get; set; }

  [Inject]
  public IQuestBalanceData QuestBalanceData { get; set; }

  [Inject]
  public IBuildingsUnlockData jBuildingsUnlockData { get; set; }

  [Inject]
  public IAchievementsData AchievementsData { get; set; }

  [Inject]
  public IBillingsItemsData BillingsItemsData { get; set; }

  [Inject]
  public IAwardDescriptionsData AwardDescriptionsData { get; set; }

  [Inject]
  public ISoftCurrencyBundlesData SoftCurrencyBundlesData { get; set; }

  [Inject]
  public IMapObjectsAssetBundlesData MapObjectsAssetBundlesData { get; set; }

  [Inject]
  public IGiftCardItemsData GiftCardItemsData { get; set; }

  [Inject]
  public ISkipIntervalsData jSkipIntervalsData { get; set; }

  [Inject]
  public IDailyBonusBalanceData jDailyBonusBalanceData { get; set; }

  [Inject]
  public IBuildingsForPlayerLevelCount jBuildingsForPlayerLevelCount { get; set; }

  [Inject]
  public ITileMapData jTileMapData { get; set; }

  [Inject]
  public IHintsBalanceData jHintsBalanceData { get; set; }

  [Inject]
  public ILocalizationData jLocalizationData { get; set; }

  [Inject]
  public StepPreloaderSignal jStepPreloaderSignal { get; set; }

  [Inject]
  public IBuildSettings BuildSettings { get; set; }

  [Inject]
  public IBuildSettings jBuildSettings { get; set; }

  public void Init()
  {
    // The tile map and localization data are in this list but have no entry in urlObjectData, so
    // no etag is sent for them. Their loads still count toward release.
    this._primaryGameBalance = new List<IGameBalanceData>()
    {
      (IGameBalanceData) this.MapObjectsAssetBundlesData,
      (IGameBalanceData) this.UserUserLevelsData,
      (IGameBalanceData) this.BusinessSectorsData,
      (IGameBalanceData) this.ProductsData,
      (IGameBalanceData) this.MapObjectsData,
      (IGameBalanceData) this.AuctionConfigData,
      (IGameBalanceData) this.ProductCategoryData,
      (IGameBalanceData) this.QuestBalanceData,
      (IGameBalanceData) this.jBuildingsUnlockData,
      (IGameBalanceData) this.AchievementsData,
      (IGameBalanceData) this.BillingsItemsData,
      (IGameBalanceData) this.jDailyBonusBalanceData,
      (IGameBalanceData) this.jTileMapData,
      (IGameBalanceData) this.jLocalizationData
    };
    this._secondaryGameBalance = new List<IGameBalanceData>()
    {
      (IGameBalanceData) this.jSkipIntervalsData,
      (IGameBalanceData) this.GiftCardItemsData,
      (IGameBalanceData) this.SoftCurrencyBundlesData,
      (IGameBalanceData) this.AwardDescriptionsData,
      (IGameBalanceData) this.jBuildingsForPlayerLevelCount,
      (IGameBalanceData) this.jHintsBalanceData
    };
    // Clearing first keeps Dictionary.Add from throwing on a duplicate key if Init runs again on
    // the same instance.
    this.urlObjectData.Clear();
    this.urlObjectData.Add("v1/game/building-assets", (IGameBalanceData) this.MapObjectsAssetBundlesData);
    this.urlObjectData.Add("v1/game/level", (IGameBalanceData) this.UserUserLevelsData);
    this.urlObjectData.Add("v1/game/business", (IGameBalanceData) this.BusinessSectorsData);
    this.urlObjectData.Add("v1/game/product", (IGameBalanceData) this.ProductsData);
    this.urlObjectData.Add("v1/game/building", (IGameBalanceData) this.MapObjectsData);
    this.urlObjectData.Add("v1/game/auction", (IGameBalanceData) this.AuctionConfigData);
    this.urlObjectData.Add("v1/game/category", (IGameBalanceData) this.ProductCategoryData);
    this.urlObjectData.Add("v1/game/quest", (IGameBalanceData) this.QuestBalanceData);
    this.urlObjectData.Add("v1/game/building-unlock", (IGameBalanceData) this.jBuildingsUnlockData);
    this.urlObjectData.Add("v1/game/achieve", (IGameBalanceData) this.AchievementsData);
    this.urlObjectData.Add("v1/game/purchase", (IGameBalanceData) this.BillingsItemsData);
    this.urlObjectData.Add("v1/game/award-action", (IGameBalanceData) this.AwardDescriptionsData);
    this.urlObjectData.Add("v1/game/coin-package", (IGameBalanceData) this.SoftCurrencyBundlesData);
    this.urlObjectData.Add("v1/game/tango", (IGameBalanceData) this.GiftCardItemsData);
    this.urlObjectData.Add("v1/game/skip", (IGameBalanceData) this.jSkipIntervalsData);
    this.urlObjectData.Add("v1/game/daily-bonus", (IGameBalanceData) this.jDailyBonusBalanceData);
    this.urlObjectData.Add("v1/game/building-unlock-level", (IGameBalanceData) this.jBuildingsForPlayerLevelCount);
    this.urlObjectData.Add("v1/game/hint", (IGameBalanceData) this.jHintsBalanceData);
  }

  public override void Execute()
  {
    // Retained before any asynchronous call, so the command lives until CheckToReleaseCommand
    // releases it.
    this.Retain();
    this.Init();
    this.clienUrlEtags = new CommandLoadGameBalance.UrlEtags();
    LocalReuqestDataKeeper localRequestDataKeeper = this.LocalDataManager.GetData<LocalReuqestDataKeeper>();
    // Without stored request data, every endpoint is sent with an empty hash.
    if (localRequestDataKeeper == null)
    {
      foreach (KeyValuePair<string, IGameBalanceData> keyValuePair in this.urlObjectData)
        this.clienUrlEtags.Etags.Add(keyValuePair.Key, string.Empty);
    }
    else
    {
      foreach (KeyValuePair<string, IGameBalanceData> keyValuePair in this.urlObjectData)
      {
        // Stored entries are keyed with a leading slash: for example, the key v1/game/product is
        // looked up as /v1/game/product. A missing entry falls back to an empty hash.
        LocalRequestData localRequestData = localRequestDataKeeper.GetLocalRequestData("/" + keyValuePair.Key);
        this.clienUrlEtags.Etags.Add(keyValuePair.Key, localRequestData == null ? string.Empty : localRequestData.Hash);
      }
      // The building-assets hash is taken from a suffixed entry instead:
      // /v1/game/building-assets/5 when isHdGraphics() is true, otherwise
      // /v1/game/building-assets/1. It replaces the plain entry's hash only if the suffixed entry
      // exists.
      string str = this.BuildSettings.isHdGraphics() ? "5" : "1";
      LocalRequestData localRequestData1 = localRequestDataKeeper.GetLocalRequestData("/v1/game/building-assets/" + str);
      if (localRequestData1 != null)
        this.clienUrlEtags.Etags["v1/game/building-assets"] = localRequestData1.Hash;
    }
    // Everything below runs only when the server answers through this callback, and the balance
    // loads are started from inside it.
    this.ServerCommunicator.LoadGameBalanceHashes(this.clienUrlEtags, (Action<CommandLoadGameBalance.UrlEtags>) (etags =>
    {
      if (localRequestDataKeeper != null)
      {
        foreach (KeyValuePair<string, string> etag in etags.Etags)
        {
          LocalRequestData localRequestData1 = localRequestDataKeeper.GetLocalRequestData("/" + etag.Key);
          // Surrounding double quotes are stripped, so a returned value of "abc" is stored as abc.
          if (localRequestData1 != null)
            localRequestData1.PreloadedHash = etag.Value.Replace("\"", string.Empty);
          // Contains is used rather than equality, so any returned key that includes this path
          // also updates the graphics-specific entry, chosen the same way as above.
          if (etag.Key.Contains("v1/game/building-assets"))
          {
            string str = this.BuildSettings.isHdGraphics() ? "5" : "1";
            LocalRequestData localRequestData2 = localRequestDataKeeper.GetLocalRequestData("/v1/game/building-assets/" + str);
            if (localRequestData2 != null)
              localRequestData2.PreloadedHash = etag.Value.Replace("\"", string.Empty);
          }
        }
        // Persists the updated preloaded hashes before the loads begin.
        this.LocalDataManager.SaveData();
      }
      this._loadedData = new List<IGameBalanceData>();
      foreach (IGameBalanceData gameBalanceData in this._primaryGameBalance)
        gameBalanceData.LoadData(this.ServerCommunicator, this.LocalDataManager, new Action<IGameBalanceData>(this.OnUpdateBalanceDataFromServer));
      // Secondary loads report to a no-op, so their progress never affects release.
      foreach (IGameBalanceData gameBalanceData in this._secondaryGameBalance)
        gameBalanceData.LoadData(this.ServerCommunicator, this.LocalDataManager, (Action<IGameBalanceData>) (balance => {}));
    }));
    // Runs right after the hashes request is sent, without waiting for its callback.
    this.jPushNotificationsManager.Init();
  }

  private void OnUpdateBalanceDataFromServer(IGameBalanceData sender)
  {
    // A second report from the same object is ignored, so it cannot be counted twice toward the
    // total.
    if (this._loadedData.Contains(sender))
      return;
    this._loadedData.Add(sender);
    this.CheckToReleaseCommand();
  }

  private void CheckToReleaseCommand()
  {
    // Release comes once the distinct reports equal the primary list size of fourteen. After
    // thirteen reports the method returns and the command stays retained; a primary load that
    // never reports leaves it retained for good.
    if (this._loadedData.Count != this._primaryGameBalance.Count)
      return;
    // Saves local data, signals the preloader step, then releases, in that order.
    this.LocalDataManager.SaveData();
    this.jStepPreloaderSignal.Dispatch("On complete load primary game balance data");
    this.Release();
  }

  /// <summary>
  /// Request and response body for the hashes call, mapping each endpoint key to its hash and
  /// serialized under the JSON name etags.
  /// </summary>
  public class UrlEtags
  {
    [JsonProperty("etags")]
    public Dictionary<string, string> Etags = new Dictionary<string, string>();
  }
}
