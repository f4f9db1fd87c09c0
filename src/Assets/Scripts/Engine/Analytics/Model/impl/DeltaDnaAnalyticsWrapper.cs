/*
 * Maps game-side analytics calls onto the DeltaDNA SDK. Each public method builds a GameEvent, a
 * Transaction or one of the custom event types from the data it is given, then passes it to the
 * shared Singleton<DDNA> instance through RecordEvent. InitAnalitics runs first: it picks the live
 * or dev key, starts the SDK with the player profile ID as user ID, and sets the _isInit flag that
 * the load-step method checks. Product IDs are turned into readable product names through the
 * injected product data. Quest, level-up and achievement rewards go through GetAwardProducts, and
 * several methods record both a descriptive game event and a matching Transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics.Model.api;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using DeltaDNA;
using DeltaDNA.Extensions;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.SoftCurrencyStore;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using UnityEngine;
using Product = DeltaDNA.Product;
using ProductId = Assets.LanraRa.Utilities.Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>;

namespace Assets.Scripts.Engine.Analytics.Model.impl
{
    /// <summary>
    /// Implements IAnalytics for DeltaDNA. It keeps no event data of its own: only the injected
    /// settings, profile and product lookup, plus the init flag.
    /// </summary>
    public class DeltaDnaAnalyticsWrapper : IAnalytics
    {
        /// <summary>
        /// Supplies the player Id, whose Value as a string becomes the DeltaDNA user ID when the
        /// SDK is started.
        /// </summary>
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }
        /// <summary>
        /// Supplies the keys, collect and engage URLs, logging switches, analytics type and client
        /// version that InitAnalitics reads.
        /// </summary>
        [Inject]
        public IBuildSettings jBuildSettings { get; set; }
        /// <summary>
        /// Every event that names a product calls GetProduct here and reads ProductName, so events
        /// carry product names rather than numeric IDs.
        /// </summary>
        [Inject]
        public virtual IProductsData jProducts { get; set; }

        /// <summary>
        /// Set only at the end of InitAnalitics. SendLoadStepEven reads it to drop load steps sent
        /// before the SDK was started.
        /// </summary>
        private bool _isInit = false;

        /// <summary>
        /// The live key is used only when EnableLiveAnalitics is true and this device's unique
        /// identifier is not in testUdids. A listed test device, or live analytics turned off,
        /// falls back to the dev key. For example, with live analytics on and this device in
        /// testUdids, the dev key is used with DEBUG or INFO logging.
        /// </summary>
        public void InitAnalitics(List<string> testUdids)
        {
            // Set ahead of StartSDK, so both branches below start the SDK with the build version
            // already assigned.
            Singleton<DDNA>.Instance.ClientVersion = jBuildSettings.BuildVersion;
            // A missing dev key is only logged, and only when DeltaDNA is among the selected
            // analytics types. Execution goes on and StartSDK below still runs.
            if (string.IsNullOrEmpty(jBuildSettings.DeltaDnaDevKey))
            {
                if (jBuildSettings.AnalyticsType == AnalyticsType.All ||
                    jBuildSettings.AnalyticsType == AnalyticsType.DeltaDna)
                {
                    Debug.LogError("Delta DNA dev key is required, please set it at BuildSettings");
                }
            }

            if (jBuildSettings.EnableLiveAnalitics == true && testUdids.Contains(SystemInfo.deviceUniqueIdentifier) == false)
            {
                // Live sessions log errors only, whatever EnableAnalyticsDebug says.
                Singleton<DDNA>.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.ERROR);
                Singleton<DDNA>.Instance.StartSDK(jBuildSettings.DeltaDnaLiveKey, jBuildSettings.CollectDeltaDnaApiUrl,
                    jBuildSettings.EngageDeltaDnaUrl, jPlayerProfile.Id.Value.ToString());
            }
            else
            {
                // In dev mode, EnableAnalyticsDebug switches logging between DEBUG and INFO.
                Singleton<DDNA>.Instance.SetLoggingLevel(jBuildSettings.EnableAnalyticsDebug ? DeltaDNA.Logger.Level.DEBUG : DeltaDNA.Logger.Level.INFO);
                Singleton<DDNA>.Instance.StartSDK(jBuildSettings.DeltaDnaDevKey, jBuildSettings.CollectDeltaDnaApiUrl,
                    jBuildSettings.EngageDeltaDnaUrl, jPlayerProfile.Id.Value.ToString());
            }
            // Marked after StartSDK returns, so an exception while starting leaves the flag false.
            _isInit = true;
        }

        /// <summary>
        /// Records a real-money purchase. The player gains the item's PremiumCoins as NanoPremium
        /// virtual currency and spends Amount of the given real currency.
        /// </summary>
        public void SendEvent(IApBillingEventData eventData)
        {
            var tran = new Transaction("IAP", "PURCHASE", new Product().AddVirtualCurrency(eventData.Item.Name, "NanoPremium", eventData.Item.PremiumCoins),
                new Product().SetRealCurrency(eventData.Currency, eventData.Amount));

            // Receipt and product ID come from the event data, while the store server is the fixed
            // string GOOGLE.
            tran.SetReceipt(eventData.Receipt);
            tran.SetProductId(eventData.ItemId.Value.ToString());
            tran.SetServer("GOOGLE");
            Singleton<DDNA>.Instance.RecordEvent(tran);
        }

        public void SendEvent(UserProfileEventData eventData)
        {
        }

        /// <summary>
        /// Throughout this class, the third Transaction argument holds what the player gains and
        /// the fourth what they pay. Here the player gains SoftCurrenctyAmount NanoCoins and pays
        /// HardCurrencyPrice NanoPremium.
        /// </summary>
        public void SendBuySoftPackEvent(ISoftCurrencyBundle softBundle)
        {
            Transaction tran = new Transaction("SoftBundle", "PURCHASE", 
                new Product().AddVirtualCurrency(softBundle.Title, "NanoCoins", softBundle.SoftCurrenctyAmount),
                new Product().AddVirtualCurrency("NanoPremium", "NanoPremium", softBundle.HardCurrencyPrice));
            Singleton<DDNA>.Instance.RecordEvent(tran);
        }

        /// <summary>
        /// Wraps collected taxes in a TaxesEvents reward. The hourly rate, player level, happiness
        /// percent and population are added as extra parameters.
        /// </summary>
        public void SendTaxesCollectedEvent(TaxesInfo taxesInfo)
        {
            Product reward = new Product();
            // Tax coins are added with AddItem as an item of type NanoCoins, not through
            // AddVirtualCurrency.
            reward.AddItem("Taxes NanoCoins", "NanoCoins", taxesInfo.CoinsAmount);
            Reward reward1 = new Reward("CollectedTaxes", reward);
            TaxesEvents taxesEvents = new TaxesEvents(reward1);
            taxesEvents.AddParam("taxesCoinsPerHour", taxesInfo.CoinsPerHour);
            taxesEvents.AddParam("userLevel", (object)taxesInfo.CurrentPlayerLevel);
            taxesEvents.AddParam("taxesHappinesPercent", (object)taxesInfo.HappinessPercent);
            taxesEvents.AddParam("populationAmount", taxesInfo.PopulationAmount);
            Singleton<DDNA>.Instance.RecordEvent(taxesEvents);
        }

        /// <summary>
        /// The reward is built from the level's award list by GetAwardProducts. The event name is
        /// the new level number as text; for example, reaching level 7 gives the name "7" and the
        /// level value 7, with expAfterLvlUp passed alongside.
        /// </summary>
        public void SendLevelUpEvent(LevelUpStructure levelUpData, UserLevel level)
        {
            Product awardProducts = this.GetAwardProducts(level.awards, "Level Up NanoCoins", "Level Up PremiumCoins", "Level Up NanoGems");
            Reward reward1 = new Reward("LevelUpReward", awardProducts);
            LevelUpEvent levelUpEvent = new LevelUpEvent(levelUpData.lvlAfterLvlUp.ToString(), levelUpData.lvlAfterLvlUp, levelUpData.expAfterLvlUp, reward1);
            Singleton<DDNA>.Instance.RecordEvent(levelUpEvent);
        }

        /// <summary>
        /// Action and type enums are sent by their ToString names.
        /// </summary>
        public void SendUiInteractionEvent(UiIteractionInfo iteractionInfo)
        {
            var gameEvent = new GameEvent("uiInteraction");
            gameEvent.AddParam("UIAction", iteractionInfo.UiAction.ToString());
            gameEvent.AddParam("UIName", iteractionInfo.UiName);
            gameEvent.AddParam("UIType", iteractionInfo.UiType.ToString());
            // UiLocation is optional: when it is null, the UILocation key is left out of the event
            // entirely.
            if (iteractionInfo.UiLocation != null)
            {
                gameEvent.AddParam("UILocation", iteractionInfo.UiLocation);
            }
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// The three tutorial methods share the tutorialStepName parameter and differ only in event
        /// name: tutorialStepCompleted, tutorialStarted and tutorialCompleted.
        /// </summary>
        public void SendTutorialStepEvent(StepType step)
        {
            var gameEvent = new GameEvent("tutorialStepCompleted");
            gameEvent.AddParam("tutorialStepName", step.ToString());
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void SendTutorialStartEvent(StepType step)
        {
            var gameEvent = new GameEvent("tutorialStarted");
            gameEvent.AddParam("tutorialStepName", step.ToString());
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void SendTutorialCompletedEvent(StepType step)
        {
            var gameEvent = new GameEvent("tutorialCompleted");
            gameEvent.AddParam("tutorialStepName", step.ToString());
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// Soft tutorials are reported under missionName, using the SoftTutorialType enum name.
        /// </summary>
        public void SendSoftTutorialCompletedEvent(SoftTutorialType softTutorType)
        {
            var gameEvent = new GameEvent("softTutorialCompleted");
            gameEvent.AddParam("missionName", softTutorType.ToString());
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void SendLoadStepEven(string step)
        {
            // If InitAnalitics has not completed, the step is dropped silently rather than
            // recorded.
            if (_isInit == false)
                return;
            var gameEvent = new GameEvent("loadStep");
            gameEvent.AddParam("loadStepName", step);

           Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// Always records an auction game event. For PURCHASED and SOLD it first records a
        /// Transaction with the two sides swapped: a purchase gains ProductAmount of the product
        /// and spends ActualBuyoutPrice NanoCoins, while a sale gains the coins and gives up the
        /// product. Any other LotStatus yields only the game event.
        /// </summary>
        public void SendTradeEvent(AuctionInfo auctionInfo)
        {
            var gameEvent = new GameEvent("auction");
            gameEvent.AddParam("actualBuyoutPrice", auctionInfo.ActualBuyoutPrice);
            gameEvent.AddParam("lotId", auctionInfo.LotId);
            // productID carries the product's name, not its numeric ID.
            gameEvent.AddParam("productID", jProducts.GetProduct((ProductId)auctionInfo.ProductId).ProductName);
            gameEvent.AddParam("lotStatus", auctionInfo.LotStatus.ToString());
            switch (auctionInfo.LotStatus)
            {
                case AuctionStatus.PURCHASED:
                    Transaction transaction1 = new Transaction("AuctionBuy", "PURCHASE", new Product().AddItem(jProducts.GetProduct((ProductId)auctionInfo.ProductId).ProductName, "Product", auctionInfo.ProductAmount),
                        new Product().AddVirtualCurrency("NanoCoins", "NanoCoins", auctionInfo.ActualBuyoutPrice));
                    Singleton<DDNA>.Instance.RecordEvent(transaction1);
                    break;
                case AuctionStatus.SOLD:
                    Transaction transaction2 = new Transaction("AuctionSell", "SALE", 
                        new Product().AddVirtualCurrency("NanoCoins", "NanoCoins", auctionInfo.ActualBuyoutPrice),
                        new Product().AddItem(jProducts.GetProduct((ProductId)auctionInfo.ProductId).ProductName, "Product", auctionInfo.ProductAmount));
                    Singleton<DDNA>.Instance.RecordEvent(transaction2);
                    break;
            }

            // Recorded after the switch, so for purchases and sales the transaction is recorded
            // before this game event.
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// itemName takes the crystal type as given, and itemType is always the string Crystal.
        /// </summary>
        public void SendAddCrystalEvent(CrystalInfo crystalInfo)
        {
            var gameEvent = new GameEvent("addCrystal");
            gameEvent.AddParam("buildingID", crystalInfo.BuildingId);
            gameEvent.AddParam("itemName", crystalInfo.CrystalType);
            gameEvent.AddParam("itemType", "Crystal");
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// afAttrStatus is NON-ORGANIC when AfStatus contains the exact, case-sensitive text
        /// Non-organic, and ORGANIC otherwise; for example, "Organic" gives ORGANIC. Optional
        /// fields are added only when not null. acquisitionChannel and afAttrIsFacebook are always
        /// present.
        /// </summary>
        public void SendAcquisitionChannelEvent(ConversionData appsFlyData)
        {
            var gameEvent = new GameEvent("appsFlyerAttribution");
            gameEvent.AddParam("afAttrStatus", !appsFlyData.AfStatus.Contains(("Non-organic")) ? "ORGANIC" : "NON-ORGANIC");
            if (appsFlyData.AfMessage != null)
                gameEvent.AddParam("afAttrMessage", appsFlyData.AfMessage);
            gameEvent.AddParam("acquisitionChannel", appsFlyData.AcquisitionChannel);
            if (appsFlyData.Campaign != null)
                gameEvent.AddParam("afAttrCampaign", appsFlyData.Campaign);
            if (appsFlyData.ClickId != null)
                gameEvent.AddParam("afAttrClickID", appsFlyData.ClickId);
            if (appsFlyData.AfSiteid != null)
                gameEvent.AddParam("afAttrSiteID", appsFlyData.AfSiteid);
            if (appsFlyData.AfSub1 != null)
                gameEvent.AddParam("afAttrSub1", appsFlyData.AfSub1);
            if (appsFlyData.Agency != null)
                gameEvent.AddParam("afAttrAgency", appsFlyData.Agency);
            gameEvent.AddParam("afAttrIsFacebook", (object)appsFlyData.IsFb);
            if (appsFlyData.AdGroup != null)
                gameEvent.AddParam("afAttrAdgroupName", appsFlyData.AdGroup);
            if (appsFlyData.AdGroupId != null)
                gameEvent.AddParam("afAttrAdgroupID", appsFlyData.AdGroupId);
            if (appsFlyData.CampaignId != null)
                gameEvent.AddParam("afAttrCampaignID", appsFlyData.CampaignId);
            if (appsFlyData.AdSet != null)
                gameEvent.AddParam("afAttrAdsetName", appsFlyData.AdSet);
            if (appsFlyData.AdsetId != null)
                gameEvent.AddParam("afAttrAdsetID", appsFlyData.AdsetId);
            if (appsFlyData.AdId != null)
                gameEvent.AddParam("afAttrAdID", appsFlyData.AdId);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// Records a productionStart event plus a Production transaction. The transaction gains the
        /// output product at Amount and spends the incoming ingredients. With no ingredients, the
        /// spent side is an empty Product.
        /// </summary>
        public void SendStartProductionEvent(ProdactionStartInfo info)
        {
            var gameEvent = new GameEvent("productionStart");
            gameEvent.AddParam("buildingID", info.BuildingId.ToString());
            gameEvent.AddParam("buildingName", info.BuildingName);
            gameEvent.AddParam("itemType", "Product");
            gameEvent.AddParam("itemAmount", info.ProducingItemData.Amount);
            gameEvent.AddParam("itemName", jProducts.GetProduct((ProductId)info.ProducingItemData.OutcomingProducts.Value).ProductName);
            Product products = new Product();
            // A null or empty ingredient map leaves products empty.
            if (info.ProducingItemData.IncomingProducts != null && info.ProducingItemData.IncomingProducts.Count > 0)
            {
                foreach (KeyValuePair<ProductId, int> incomingProduct in info.ProducingItemData.IncomingProducts)
                {
                    // Each ingredient key is turned back into a ProductId from its Value before
                    // the name lookup, giving one AddItem per map entry.
                    products.AddItem(jProducts.GetProduct((ProductId) incomingProduct.Key.Value).ProductName, "Product", incomingProduct.Value);
                }
            }
            Transaction transaction = new Transaction("Production", "PURCHASE", new Product().AddItem(jProducts.GetProduct((ProductId) info.ProducingItemData.OutcomingProducts.Value).ProductName,
                "Product", info.ProducingItemData.Amount), products);

            // The game event goes first and the transaction second, the same order the other
            // paired methods use.
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
            Singleton<DDNA>.Instance.RecordEvent(transaction);
        }

        /// <summary>
        /// Bought products appear twice: as the reward of a MissingProductsEvents and as the gained
        /// side of a Production transaction paid with BuyPrice NanoPremium. Both use the same
        /// reward Product instance.
        /// </summary>
        public void SendBuyMissingProductsEvent(MissingProductsInfo productsInfo)
        {
            Product reward = new Product();
            foreach (var pair in productsInfo.ProductsList)
                reward.AddItem(jProducts.GetProduct((ProductId) pair.Key.Value).ProductName, "Product", pair.Value);
            Reward reward1 = new Reward("BoughtProducts", reward);
            MissingProductsEvents missingProductsEvents = new MissingProductsEvents(reward1);
            var tran = new Transaction("Production", "PURCHASE", reward, new Product().AddVirtualCurrency("NanoPremium", "NanoPremium", productsInfo.BuyPrice));

            Singleton<DDNA>.Instance.RecordEvent(missingProductsEvents);
            Singleton<DDNA>.Instance.RecordEvent(tran);
        }

        /// <summary>
        /// The sector name is sent as given, with no lookup.
        /// </summary>
        public void OnUnlockSectorEvent(string sectorName)
        {
            var gameEvent = new GameEvent("sectorUnlocked");
            gameEvent.AddParam("sectorName", sectorName);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// The ad methods copy the info fields straight into parameters. adShow carries fewer
        /// fields than adClosed (no click, eCPM or left-application data), while adRequest adds
        /// request time and waterfall index.
        /// </summary>
        public void SendAdClosedEvent(AdClosedInfo adClosedInfo)
        {
            var gameEvent = new GameEvent("adClosed");
            gameEvent.AddParam("adClicked", adClosedInfo.IsAdClicked);
            gameEvent.AddParam("adEcpm", adClosedInfo.AdEcpm);
            gameEvent.AddParam("adLeftApplication", adClosedInfo.AdLeftApplication);
            gameEvent.AddParam("adProvider", adClosedInfo.AdProvider);
            gameEvent.AddParam("adProviderVersion", adClosedInfo.AdProviderVersion);
            gameEvent.AddParam("adSdkVersion", adClosedInfo.AdSdkVersion);
            gameEvent.AddParam("adStatus", adClosedInfo.AdStatus);
            gameEvent.AddParam("adType", adClosedInfo.AdType);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void SendAdShowEvent(AdShowInfo adShowInfo)
        {
            var gameEvent = new GameEvent("adShow");
            gameEvent.AddParam("adProvider", adShowInfo.AdProvider);
            gameEvent.AddParam("adProviderVersion", adShowInfo.AdProviderVersion);
            gameEvent.AddParam("adSdkVersion", adShowInfo.AdSdkVersion);
            gameEvent.AddParam("adStatus", adShowInfo.AdStatus);
            gameEvent.AddParam("adType", adShowInfo.AdType);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void SendAdRequestEvent(AdRequestInfo adRequestInfo)
        {
            var gameEvent = new GameEvent("adRequest");
            gameEvent.AddParam("adProvider", adRequestInfo.AdProvider);
            gameEvent.AddParam("adRequestTimeMs", adRequestInfo.AdRequestTimeMs);
            gameEvent.AddParam("adProviderVersion", adRequestInfo.AdProviderVersion);
            gameEvent.AddParam("adSdkVersion", adRequestInfo.AdSdkVersion);
            gameEvent.AddParam("adStatus", adRequestInfo.AdStatus);
            gameEvent.AddParam("adType", adRequestInfo.AdType);
            gameEvent.AddParam("adWaterfallIndex", adRequestInfo.AdWaterfallIndex);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// The quest ID is sent as the text of its numeric Value, and the first constructor
        /// argument is false, as in the order-desk events below.
        /// </summary>
        public void SendQuestStartEvent(IQuest quest)
        {
            var gameEvent = new MissionStartedEvent(false, quest.Title, quest.QuestId.Value.ToString());
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// The Quest-prefixed names make the currency entries read Quest NanoCoins, Quest
        /// PremiumCoins and Quest NanoGems. This keeps them distinct from the level-up and
        /// achievement entries built by the same helper.
        /// </summary>
        public void SendQuestCompletedEvent(IQuest quest, List<IAwardAction> awards)
        {
            Product awardProducts = this.GetAwardProducts(awards, "Quest NanoCoins", "Quest PremiumCoins", "Quest NanoGems");
            Reward reward = new Reward("QuestReward", awardProducts);
            var gameEvent = new MissionCompletedEvent(false, quest.Title, quest.QuestId.Value.ToString(), reward);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void SendAchievementCompletedEvent(AchievementInfo achievementInfo)
        {
            // Achievement rewards go through the same helper with Achievement-prefixed currency
            // names, and the ID is sent through its ToString.
            Product awardProducts = this.GetAwardProducts(achievementInfo.AchievementRewards, "Achievement NanoCoins", "Achievement PremiumCoins", "Achievement NanoGems");
            Reward reward = new Reward("AchievementReward", awardProducts);
            var gameEvent = new AchievementCompletedEvent(achievementInfo.AchievementName, achievementInfo.AchievementID.ToString(), reward);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// Splits one completed order into two events that share OrderName and OrderId. One lists
        /// the products sent; the other lists the coin and experience reward, with experience added
        /// as an item of type Experience.
        /// </summary>
        public void SendOrderCompletedEvent(OrderDeskInfo orderInfo)
        {
            Product reward = new Product();
            for (int index = 0; index < orderInfo.SentOrderItems.Count; ++index)
                reward.AddItem(jProducts.GetProduct((ProductId)orderInfo.SentOrderItems[index].ProductID).ProductName, "Product", orderInfo.SentOrderItems[index].Count);
            Reward reward1 = new Reward("ProducedOrderItems", reward);
            Product product = new Product().AddVirtualCurrency("Order NanoCoins", "NanoCoins", orderInfo.NanoCoinsReward);
            product.AddItem("Reward Exp", "Experience", orderInfo.ExpReward);
            Reward reward2 = new Reward("ProducedOrderRewards", product);
            Singleton<DDNA>.Instance.RecordEvent(new OrderDeskEvents.OrderCompletedItemsEvent(false, orderInfo.OrderName, orderInfo.OrderId, reward1));
            Singleton<DDNA>.Instance.RecordEvent(new OrderDeskEvents.OrderCompletedRewardsEvent(false, orderInfo.OrderName, orderInfo.OrderId, reward2));
        }

        /// <summary>
        /// City orders follow the same two-event split, but the reward side can hold products as
        /// well as TruckNanoCoinsReward coins. An empty RewardTruckOrderItems list leaves only the
        /// coins.
        /// </summary>
        public void SendCityOrderCompletedEvent(CityOrderDeskInfo orderInfo)
        {
            Product reward = new Product();
            for (int index = 0; index < orderInfo.SentTruckOrderItems.Count; ++index)
                reward.AddItem(jProducts.GetProduct((ProductId)orderInfo.SentTruckOrderItems[index].ProductID).ProductName, "Product", orderInfo.SentTruckOrderItems[index].Count);
            Reward reward1 = new Reward("ProducedOrderItems", reward);

            Product product = new Product();
            for (int index = 0; index < orderInfo.RewardTruckOrderItems.Count; ++index)
                product.AddItem(jProducts.GetProduct((ProductId)orderInfo.RewardTruckOrderItems[index].ProductID).ProductName, "Product", orderInfo.RewardTruckOrderItems[index].Count);
            product.AddVirtualCurrency("Order NanoCoins", "NanoCoins", orderInfo.TruckNanoCoinsReward);
            Reward reward2 = new Reward("ProducedOrderRewards", product);

            Singleton<DDNA>.Instance.RecordEvent(new OrderDeskEvents.CityOrderCompletedItemsEvent(false, 
                orderInfo.TruckOrderName, orderInfo.TruckId, reward1));
            Singleton<DDNA>.Instance.RecordEvent(new OrderDeskEvents.CityOrderCompletedRewardsEvent(false,
                orderInfo.TruckOrderName, orderInfo.TruckId, reward2));
        }

        /// <summary>
        /// Sent and received gifts build the same one-item Product from GiftName and GiftAmount.
        /// They differ in gift label, event type, and whether the other player is recorded as
        /// recipientID or senderID.
        /// </summary>
        public void GiftSentEvent(GiftInfo giftSentInfo)
        {
            Product product = new Product().AddItem(giftSentInfo.GiftName, "Product", giftSentInfo.GiftAmount);
            Gift gift = new Gift("SentGift", product);
            var gameEvent = new GiftSentEvent(giftSentInfo.GiftName, gift);
            gameEvent.AddParam("recipientID", giftSentInfo.GiftPlayerId);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void GiftReceivedEvent(GiftInfo giftReceivedInfo)
        {
            Product product = new Product().AddItem(giftReceivedInfo.GiftName, "Product", giftReceivedInfo.GiftAmount);
            Gift gift = new Gift("ReceivedGift", product);
            var gameEvent = new GiftReceivedEvent(giftReceivedInfo.GiftName, gift);
            gameEvent.AddParam("senderID", giftReceivedInfo.GiftPlayerId);
            // giftAccepted is always sent as true.
            gameEvent.AddParam("giftAccepted", true);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// Request events name the product by ProductName and send RequestType as given, mirroring
        /// OnRequestReceivedEvent below.
        /// </summary>
        public void OnRequestSendEvent(RequestSendInfo requestInfoData)
        {
            var gameEvent = new GameEvent("requestSent");
            gameEvent.AddParam("requestObject", requestInfoData.RequestType);
            gameEvent.AddParam("productID", jProducts.GetProduct((ProductId)requestInfoData.ProductId).ProductName);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void OnRequestReceivedEvent(RequestReceivedInfo requestInfoData)
        {
            var gameEvent = new GameEvent("requestReceived");
            gameEvent.AddParam("requestObject", requestInfoData.RequestType);
            gameEvent.AddParam("productID", jProducts.GetProduct((ProductId)requestInfoData.ProductId).ProductName);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// recipients is a list of one-key dictionaries, one per recipient ID, in list order. For
        /// example, two IDs give two entries, each holding a single recipientID. An empty
        /// RecipientIds list sends an empty list.
        /// </summary>
        public void InviteSentEvent(InviteInfo inviteSentInfo)
        {
            var gameEvent = new GameEvent("inviteSent");
            gameEvent.AddParam("inviteType", inviteSentInfo.InviteType);
            List<Dictionary<string, object>> tuples = new List<Dictionary<string, object>>();
            for (int index = 0; index < inviteSentInfo.RecipientIds.Count; ++index)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("recipientID", inviteSentInfo.RecipientIds[index]);
                tuples.Add(dictionary);
            }

            gameEvent.AddParam("recipients", (object)tuples);
            gameEvent.AddParam("uniqueTracking", inviteSentInfo.UniqueTracking);

            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// Social profile fields are copied through unchanged.
        /// </summary>
        public void SendSocialConnectEvent(SocialConnectInfo socialConnectInfo)
        {
            var gameEvent = new GameEvent("socialConnect");
            gameEvent.AddParam("socialFriends", socialConnectInfo.SocialFriends);
            gameEvent.AddParam("socialPlatform", socialConnectInfo.SocialPlatform);
            gameEvent.AddParam("socID", socialConnectInfo.SocId);
            gameEvent.AddParam("birthYear", socialConnectInfo.BirthYear);
            gameEvent.AddParam("gender", socialConnectInfo.Gender);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// Only map objects that are also IMapBuilding are reported; any other object returns
        /// without recording anything. The building's Price becomes the spent side of a Build
        /// Building transaction, and one Building item is gained.
        /// </summary>
        public void SendStartBuildMapObjectEvent(IMapObject mapObject)
        {
            var mapBuilding = mapObject as IMapBuilding;
            if (mapBuilding == null)
                return;
            var gameEvent = new GameEvent("buildStart");
            gameEvent.AddParam("buildingID", mapObject.ObjectTypeID.Value.ToString());
            gameEvent.AddParam("buildingName", mapObject.Name);
            gameEvent.AddParam("buildingLevel", mapObject.Level);
            Transaction tran = new Transaction("Build Building", "PURCHASE", new Product().AddItem(mapObject.Name, "Building", 1),
                ((IObjectWithPrice)mapBuilding).Price.ToProduct());
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
            Singleton<DDNA>.Instance.RecordEvent(tran);
        }

        /// <summary>
        /// Sends an event whose name the caller chooses. With null Params the event has no
        /// parameters; otherwise each key and value goes to AddParam unchanged.
        /// </summary>
        public void SendCustomEvent(CustomEventData eventData)
        {
            var gameEvent = new GameEvent(eventData.EventName);
            if (eventData.Params != null)
            {
                foreach (var pair in eventData.Params)
                {
                    gameEvent.AddParam(pair.Key, pair.Value);
                }
            }
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        /// <summary>
        /// The repair cost is rebuilt from ProductsForBoth as a resources-only Price and converted
        /// with ToProduct. The transaction spends those products and gains one Building item.
        /// </summary>
        public void SendRepairBuildingEvent(IMapBuilding buildingInfo)
        {
            var gameEvent = new GameEvent("repairBuilding");

            // ToDictionary throws if the same ProductID appears twice in ProductsForBoth, so each
            // product must be listed once.
            var requiredProduct = buildingInfo.ProductsToUnlock.ProductsForBoth.ToDictionary(
                (productToUnlock) => (ProductId)productToUnlock.ProductID.Value, (productToUnlock) => productToUnlock.Count);
            
            Transaction tran = new Transaction("Repair Building", "PURCHASE",
                new Product().AddItem(buildingInfo.Name, "Building", 1),
                new Price {PriceType = PriceType.OnlyResources, ProductsPrice = requiredProduct }.ToProduct());

            gameEvent.AddParam("buildingID", buildingInfo.ObjectTypeID.ToString());
            gameEvent.AddParam("buildingName", buildingInfo.Name);
            gameEvent.AddParam("buildingLevel", buildingInfo.Level);
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
            Singleton<DDNA>.Instance.RecordEvent(tran);
        }

        /// <summary>
        /// Records a skip-production event and a Skip Production transaction that gains the output
        /// product at Amount and spends SkipPrice NanoPremium.
        /// </summary>
        public void SendSkipProductionEvent(SkipProductionInfo itemProductionInfo)
        {
            var gameEvent = new GameEvent("skipProduction");
            gameEvent.AddParam("buildingID", itemProductionInfo.BuildingID);
            gameEvent.AddParam("buildingName", itemProductionInfo.BuildingName);
            gameEvent.AddParam("itemAmount", itemProductionInfo.ProducingItemData.Amount);
            gameEvent.AddParam("itemName", jProducts.GetProduct((ProductId)itemProductionInfo.ProducingItemData.OutcomingProducts.Value).ProductName);
            Transaction tran = new Transaction("Skip Production", "PURCHASE",
                new Product().AddItem(jProducts.GetProduct((ProductId)itemProductionInfo.ProducingItemData.OutcomingProducts.Value).ProductName, "Product", itemProductionInfo.ProducingItemData.Amount),
                new Product().AddVirtualCurrency("NanoPremium", "NanoPremium", itemProductionInfo.SkipPrice));

            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
            Singleton<DDNA>.Instance.RecordEvent(tran);
        }

        /// <summary>
        /// BuildingLevel decides the case: above 0 is an upgrade, 0 or below is a first build. For
        /// example, level 2 gives event skipUpgrade and an item of type Upgrade, while level 0
        /// gives skipBuilding and type Building. Both pay SkipPrice NanoPremium.
        /// </summary>
        public void SendSkipBuildingEvent(SkipBuildingInfo buildingInfo)
        {
            GameEvent gameEvent;
            Transaction tran;
            if(buildingInfo.BuildingLevel > 0)
                gameEvent = new GameEvent("skipUpgrade");
            else gameEvent = new GameEvent("skipBuilding");
            gameEvent.AddParam("buildingID", buildingInfo.BuildingID.ToString());
            gameEvent.AddParam("buildingName", buildingInfo.BuildingName);
            gameEvent.AddParam("buildingLevel", buildingInfo.BuildingLevel);

            if (buildingInfo.BuildingLevel > 0)
                tran = new Transaction("Skip Upgrade", "PURCHASE", new Product().AddItem(buildingInfo.BuildingName, "Upgrade", 1),
                    new Product().AddVirtualCurrency("NanoPremium", "NanoPremium",
                        buildingInfo.SkipPrice));
            else tran = new Transaction("Skip Building", "PURCHASE", new Product().AddItem(buildingInfo.BuildingName, "Building", 1),
                    new Product().AddVirtualCurrency("NanoPremium", "NanoPremium",
                        buildingInfo.SkipPrice));
            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
            Singleton<DDNA>.Instance.RecordEvent(tran);
        }
        
        
        /// <summary>
        /// Folds a mixed award list into one Product. Each award is checked against the award
        /// interfaces in order, and only the first match counts; awards of none of these types are
        /// skipped. An empty list returns an empty Product. The three name arguments label the
        /// currency entries, while the currency types stay NanoCoins, NanoPremium and NanoGems.
        /// </summary>
        private Product GetAwardProducts(List<IAwardAction> awards, string virtualCurrenctyName, string premiumCurrrenctyName, string gemsCurrenctyName)
        {
            Product product = new Product();
            foreach (IAwardAction award in awards)
            {
                if (award is IGiveProductAward productAward)
                {
                    // A product award with no Product yet gets InitServerData before its Value is
                    // read, which changes the award object itself.
                    if(productAward.Product == null)
                        productAward.InitServerData();
                    product.AddItem(jProducts.GetProduct((ProductId)productAward.Product.Value).ProductName, "Product", productAward.Amount);
                }
                else if (award is ISoftCurrencyAward)
                    product.AddVirtualCurrency(virtualCurrenctyName, "NanoCoins", (award as ISoftCurrencyAward).SoftCurrencyCount);
                else if (award is IPremiumCurrencyAward)
                    product.AddVirtualCurrency(premiumCurrrenctyName, "NanoPremium", (award as IPremiumCurrencyAward).PremiumCurrencyCount);
                else if (award is INanoGemsAward)
                    product.AddVirtualCurrency(gemsCurrenctyName, "NanoGems", (award as INanoGemsAward).NanoGemsCount);
            }
            return product;
        }
    }
}
