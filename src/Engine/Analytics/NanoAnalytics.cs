/*
 * Forwards gameplay, tutorial, social, trade, ad and UI events to the DeltaDnaAnalytics service.
 * Once dependency injection has filled the properties, PostConstruct subscribes one handler to
 * each injected signal. When a signal fires, its handler passes the payload on to one
 * DeltaDnaAnalytics method, sometimes first wrapping it or adding player level, happiness and
 * population. InitAnalitics is a separate call that starts DeltaDnaAnalytics with the fixed id
 * list and then jAppsFlyerWrapper. Apart from the injected services, that id list is the only
 * state the class holds.
 */
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.Analytics.Model.api;
using Assets.Scripts.Engine.UI.Extensions.Trade.signals;
using Assets.Scripts.Engine.UI.Views.Bank;
using Newtonsoft.Json;
using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using AllaVex.GameLogic.SoftCurrencyStore;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.GameLogic.Common.Controllers.Signals;
using UnityEngine;

namespace Assets.Scripts.Engine.Analytics
{
    public class NanoAnalytics : INanoAnalytics
    {
        /// <summary>
        /// Fixed device id strings passed unchanged to DeltaDnaAnalytics.InitAnalitics; nothing
        /// else in this class reads them.
        /// </summary>
        private List<string> _testUdids = new List<string>()
        {
            "3dc08651c53519b72a405682f3f08a5c",
            "0185f36ee178387b9ff5f47980b5ff3a",
            "98d61508c9a8efd3bdbb9bf9e2ca2f5a",
            "c85f6d6e7932b403240d69ea16627018",
            "0ca652965a8d4863fa89f7a67c6b8d8f",
            "3f1d7d8cdf6f0affbcc8cd411d965525",
            "cd9e459ea708a948d5c2f5a6ca8838cf",
            "9fc9b3ae329c2f821328a07f4bd2d7d7",
            "de01085a5bb512b22b481fe857a00253",
            "870714e53d6abec8cb07798f323534fd",
            "0d1b97ebe2c80b5d0215809bbdedf991",
            "e8a0412c0c23ed63972ebe12edb80374",
            "c70ff674988f1af0fabd1a1b1566a23d",
            "76c6a81cdb18cd6750f247598c0da2c5",
            "b45c3af478296a7987d15f3bd11ca475",
            "adaced377c108129b9d8b0c590508177",
            "f79b39392dc6887f0a022faa64c5cf3f",
            "32d3dbbd870a956f581255deca3c68df",
            "c98c1817eaae3f3b38dab9e1f8faa21c",
            "b6f36979bea45429f2a37c2e03feb505",
            "2a281476c414683279c101f096f273f5",
            "31990f3bf4f4f57e45508008dc6d1c71",
            "71b75b29166f07aec58f6becbc20d5ff",
            "c6cc293878236524325404b1851c73e2",
            "b01e01aabcd43a742bdfb132e016279a",
            "ee254eca6cf3cc09efa3526da3bf84a9",
            "934fadfe517b7648781e4ba257c1c542",
            "d1f22ef6234b72c0a0b6b4aa780d75b0",
            "94882f2b4ab77d8a75c6e3c52d14118f",
            "ca2c207b1e59a790c184a8b64e2051f5",
            "4e57e97d1cef7a95cd5d5ca3253ce54a",
            "76e2fcdd66aa2c7da0bf52493abd1422",
            "bb82a5b1edf446ef485ebab44822cafc",
            "adaced377c108129b9d8b0c590508177",
            "1b45baf4fb05e1ba4c7b41ac56b67a27",
            "21caf684012af861f1458bce48903e4c",
            "2d1e90c2c3e64728a5aa547a91c2ca4b"
        };

        /// <summary>
        /// Injected under the AnalyticsType.DeltaDna key, so a binding of IAnalytics with that name
        /// must exist. Every handler below routes its event through this instance.
        /// </summary>
        [Inject(AnalyticsType.DeltaDna)]
        public IAnalytics DeltaDnaAnalytics { get; set; }

        [Inject] public IAppsFlyerWrapper jAppsFlyerWrapper { get; set; }

        [Inject] public IPlayerProfile jPlayerProfile { get; set; }

        [Inject] public ICityPopulation jCityPopulation { get; set; }

        /// <summary>
        /// Tax collection delivers the coin amount through this signal; jPlayerProfile,
        /// jHappinessData and jCityPopulation are read only to enrich that one event.
        /// </summary>
        [Inject] public SignalOnTaxesCollection jSignalOnTaxesCollection { get; set; }

        [Inject] public IHappinessData jHappinessData { get; set; }
        
        [Inject] public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public SignalOnBuySoftCurrencyBundle jSignalOnBuySoftCurrencyBundle { get; set; }

        [Inject]
        public UserLevelUpSignal OnLevelUpSignal { get; set; }
        /// <summary>
        /// Read only by the level-up handler, to fetch the data for the level the player has just
        /// reached.
        /// </summary>
        [Inject]
        public IUserLevelsData UserUserLevelsData { get; set; }

        [Inject]
        public FinishApplicationInitSignal jFinishApplicationInitSignal { get; set; }

        /// <summary>
        /// Queried for CurrentStep when the tutorial start and finish signals fire, because those
        /// signals carry no payload of their own.
        /// </summary>
        [Inject]
        public IHardTutorial jHardTutorial { get; set; }
        
        [Inject]
        public StartTutorialSignal jStartTutorialSignal { get; set; }

        [Inject]
        public SignalOnFinishTutorial jSignalOnFinishTutorial { get; set; }

        [Inject]
        public SignalOnTutorialStepCompleted jSignalOnTutorialStepCompleted { get; set; }

        [Inject]
        public StepPreloaderSignal jStepPreloaderSignal { get; set; }

        [Inject]
        public SignalOnQuestStart jSignalOnQuestStart { get; set; }

        [Inject]
        public SignalOnQuestCompletedOnServer jSignalOnQuestCompletedOnServer { get; set; }

        [Inject]
        public SignalOnStartProduceGoodOnFactory jSignalOnStartProduceGoodOnFactory { get; set; }

        [Inject]
        public SignalOnBuildStared jSignalOnBuildStared { get; set; }

        [Inject]
        public SignalOnMapBuildingsUpgradeStarted jSignalOnMapBuildingsUpgradeStarted { get; set; }

        [Inject]
        public SignalOnSkipBuilding jSignalOnSkipBuilding { get; set; }

        [Inject]
        public SignalOnSkipProduction jSignalOnSkipProduction { get; set; }

        [Inject]
        public SignalOnAchievementCompleted jSignalOnAchievementCompleted { get; set; }

        [Inject]
        public SignalOnOrderProduced jSignalOnOrderProduced { get; set; }

        [Inject]
        public SignalOnGiftSentAction jSignalOnGiftSentAction { get; set; }

        [Inject]
        public SignalOnGiftReceivedAction jSignalOnGiftReceivedAction { get; set; }

        [Inject]
        public SignalOnInviteSentAction jSignalOnInviteSentAction { get; set; }

        [Inject]
        public SignalOnSocialConnectAction jSignalOnSocialConnectAction { get; set; }

        [Inject]
        public SignalOnAddCrystalAction jSignalOnAddCrystalAction { get; set; }
        [Inject]
        public SignalOnAdClosedAction jSignalOnAdClosedAction { get; set; }
        [Inject]
        public SignalOnAdShowAction jSignalOnAdShowAction { get; set; }
        [Inject]
        public SignalOnAdRequestAction jSignalOnAdRequestAction { get; set; }
        [Inject]
        public SignalOnBuyMissingProductsAction jSignalOnBuyMissingProductsAction { get; set; }
        [Inject]
        public SignalOnSendAcquisitionChannelAction jSignalOnSendAcquisitionChannelAction { get; set; }

        [Inject]
        public SignalOnRequestSendAction jSignalOnRequestSendAction { get; set; }

        [Inject]
        public SignalOnRequestReceivedAction jSignalOnRequestReceivedAction { get; set; }

        [Inject]
        public SignalOnUnlockSectorAction jSignalOnUnlockSectorAction { get; set; }

        [Inject]
        public TradePurchasedSignal jTradePurchasedSignal { get; set; }

        [Inject]
        public SignalOnCreateNewLot jSignalOnCreateNewLot { get; set; }

        [Inject]
        public TradeSaledSignal jTradeSaledSignal { get; set; }

        [Inject]
        public SignalOnShowBankWindowAnalyt jSignalOnShowBankWindowAnalyt { get; set; }

        [Inject]
        public SignalOnUIAction jSignalOnUIAction { get; set; }

        [Inject]
        public SignalShowNotEnoughtResourcesPanel jSignalShowNotEnoughtResourcesPanel { get; set; }

        [Inject]
        public SignalShowUnlockAreaPopupPanel jSignalShowUnlockAreaPopupPanel { get; set; }

        [Inject]
        public SignalSoftTutorialCompleted jSignalSoftTutorialCompleted { get; set; }

        [Inject]
        public SignalOnCityOrderSended jSignalOnCityOrderSended { get; set; }

        [Inject]
        public SignalOnProfileDataRecieved jSignalOnProfileDataRecieved { get; set; }

        [Inject]
        public SignalOnMonetizationEvent jSignalOnMonetizationEvent { get; set; }
        
        [Inject]
        public SignalOnRepairBuildingAction jSignalOnRepairBuildingAction { get; set; }

        /// <summary>
        /// Runs after injection, so every signal property is already set when it is subscribed. The
        /// lambdas read jBuildSettings.AnalyticsType and jHardTutorial.CurrentStep when each signal
        /// fires, not when it is subscribed, so each event carries the value current at dispatch.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            // Wrapped in a lambda so the build's analytics type can be added, since the bundle
            // signal does not carry it.
            jSignalOnBuySoftCurrencyBundle.AddListener(data => SendSoftCurrenctyBundleBuyEvent(data, jBuildSettings.AnalyticsType));
            // Binds to the private SendEvent(LevelUpStructure) overload, chosen by the signal's
            // payload type.
            OnLevelUpSignal.AddListener(SendEvent);
            // AddOnce drops the handler after the first dispatch, so this instance sends at most
            // one finishLoadApplication custom event, even if the init signal fires again.
            jFinishApplicationInitSignal.AddOnce(() =>
            {
                var data = new CustomEventData();
                data.EventName = "finishLoadApplication";

                SendCustomEvent(data);
            });
            jSignalOnTutorialStepCompleted.AddListener(SendTutorialStepEvent);
            jStartTutorialSignal.AddListener(() => SendTutorialStartEvent(jHardTutorial.CurrentStep));
            jSignalOnFinishTutorial.AddListener(() => SendTutorialCompletedEvent(jHardTutorial.CurrentStep));
            jStepPreloaderSignal.AddListener(OnLoadStepEvent);
            jSignalSoftTutorialCompleted.AddListener(OnSoftTutorEnd);
            // Subscribed with AddOnce, so only the first quest start after construction is
            // reported. Quest completions below use AddListener, so every completion is reported.
            jSignalOnQuestStart.AddOnce(OnQuestStarted);
            jSignalOnQuestCompletedOnServer.AddListener(OnQuestCompleted);
            jSignalOnStartProduceGoodOnFactory.AddListener(OnStartProduction);
            jSignalOnBuildStared.AddListener(OnStartBuildMapObject);
            // Building starts and upgrade starts share one handler, so both produce the same
            // start-build event for the map object.
            jSignalOnMapBuildingsUpgradeStarted.AddListener(OnStartBuildMapObject);
            jSignalOnSkipBuilding.AddListener(OnSendSkipBuildingEvent);
            jSignalOnSkipProduction.AddListener(OnSendSkipProductionEvent);
            jSignalOnAchievementCompleted.AddListener(OnSendAchievementCompletedEvent);
            jSignalOnInviteSentAction.AddListener(OnInviteSentEvent);
            jSignalOnSocialConnectAction.AddListener(SendSocialConnectEvent);
            jSignalOnGiftSentAction.AddListener(OnGiftSentEvent);
            jSignalOnGiftReceivedAction.AddListener(OnGiftReceivedEvent);
            jSignalOnAddCrystalAction.AddListener(OnSendAddCrystalEvent);
            jSignalOnSendAcquisitionChannelAction.AddListener(OnSendAcquisitionChannelEvent);
            jSignalOnAdClosedAction.AddListener(OnSendAdClosedEvent);
            jSignalOnAdShowAction.AddListener(OnSendAdShowEvent);
            jSignalOnAdRequestAction.AddListener(OnSendAdRequestEvent);
            jSignalOnBuyMissingProductsAction.AddListener(OnSendBuyMissingProductsEvent);

            jSignalOnOrderProduced.AddListener(SendOrderCompletedEvent);
            jSignalOnCityOrderSended.AddListener(OnOrderSended);

            jSignalOnRequestSendAction.AddListener(OnRequestSendEvent);
            jSignalOnRequestReceivedAction.AddListener(OnRequestReceivedEvent);

            jSignalOnUnlockSectorAction.AddListener(OnUnlockSectorEvent);

            // The purchase, new-lot and sale signals all go to SendTradeEvent, which receives only
            // the ILot.
            jTradePurchasedSignal.AddListener(SendTradeEvent);
            jSignalOnCreateNewLot.AddListener(SendTradeEvent);
            jTradeSaledSignal.AddListener(SendTradeEvent);

            jSignalOnShowBankWindowAnalyt.AddListener(OnShowBankPanelSignal);

            jSignalOnUIAction.AddListener(OnUIActionSignal);

            jSignalShowNotEnoughtResourcesPanel.AddListener(OnNotEnoughResourcesPanelShowSignal);

            jSignalShowUnlockAreaPopupPanel.AddListener(OnUnlockAreaPanelShowSignal);

            jSignalOnTaxesCollection.AddListener(OnTaxesCollectedEvent);

            // The overload of SendEvent is picked at compile time from each signal's payload type.
            // The analytics type is read from build settings at dispatch.
            jSignalOnMonetizationEvent.AddListener(
                (data) => SendEvent(data, this.jBuildSettings.AnalyticsType));

            jSignalOnProfileDataRecieved.AddListener(
                (data) => SendEvent(data, this.jBuildSettings.AnalyticsType));

            jSignalOnRepairBuildingAction.AddListener(OnRepairBuildEvent);
        }

        /// <summary>
        /// Must be called on its own; construction does not call it. DeltaDnaAnalytics is started
        /// with the id list before jAppsFlyerWrapper is initialised.
        /// </summary>
        public void InitAnalitics()
        {
            DeltaDnaAnalytics.InitAnalitics(_testUdids);

            jAppsFlyerWrapper.InitAnalitics();
        }

        #region api

        /// <summary>
        /// The analyticsType argument is not read here. A null payload is dropped, and any other
        /// payload goes to DeltaDnaAnalytics.
        /// </summary>
        public void SendEvent(UserProfileEventData eventData, AnalyticsType analyticsType)
        {
            if (eventData == null)
            {
                return;
            }

            DeltaDnaAnalytics.SendEvent(eventData);
        }
        
        public void SendEvent(CustomEventData eventData, AnalyticsType analyticsType)
        {
        }

        /// <summary>
        /// Billing events follow the same rule: null is ignored and any other payload goes to
        /// DeltaDnaAnalytics whatever analyticsType says.
        /// </summary>
        public void SendEvent(IApBillingEventData eventData, AnalyticsType analyticsType)
        {
            if (eventData == null)
            {
                return;
            }
            
            DeltaDnaAnalytics.SendEvent(eventData);
        }

        /// <summary>
        /// Reached only from the bundle-purchase signal; a null bundle is ignored and nothing is
        /// reported for it.
        /// </summary>
        private void SendSoftCurrenctyBundleBuyEvent(ISoftCurrencyBundle eventData, AnalyticsType analyticsType)
        {
            if (eventData == null)
            {
                return;
            }

            DeltaDnaAnalytics.SendBuySoftPackEvent(eventData);
        }

        private void OnRepairBuildEvent(IMapBuilding mapBuild)
        {
            DeltaDnaAnalytics.SendRepairBuildingEvent(mapBuild);
        }
        
        #endregion

        #region  LifeCykle Methods

        /// <summary>
        /// Builds a snapshot at collection time from the coins collected, the player's current
        /// level, the total happiness percent, the total city population and the city's
        /// coins-per-day rate. The event therefore records the city state that produced this
        /// payout, and each value is read when the signal fires.
        /// </summary>
        private void OnTaxesCollectedEvent(int coins)
        {
            TaxesInfo taxesInfo = new TaxesInfo(
                coins,
                jPlayerProfile.CurrentLevelData.CurrentLevel,
                jHappinessData.TotalHappinessPercent,
                jCityPopulation.GetTotalCityPopulation(),
                jPlayerProfile.UserCity.CityTaxes.CoinsPerDay);

            DeltaDnaAnalytics.SendTaxesCollectedEvent(taxesInfo);
        }

        private void OnUnlockSectorEvent(string sectorName)
        {
            DeltaDnaAnalytics.OnUnlockSectorEvent(sectorName);
        }

        /// <summary>
        /// Looks up the level data for lvlAfterLvlUp, the level reached, and sends it with the raw
        /// structure. For a level-up from 4 to 5, the data for level 5 is fetched.
        /// </summary>
        private void SendEvent(LevelUpStructure levelUp)
        {
            DeltaDnaAnalytics.SendLevelUpEvent(levelUp, UserUserLevelsData.GetLevel(levelUp.lvlAfterLvlUp));
        }

        /// <summary>
        /// The panel name is the enum member's name with Bank appended, so a member named Offers
        /// would be reported as OffersBank. Renaming an enum member therefore changes the reported
        /// name.
        /// </summary>
        void OnShowBankPanelSignal(StartTabType bankTabType)
        {
            DeltaDnaAnalytics.SendUiInteractionEvent(new UiIteractionInfo(UiActionType.Show, bankTabType + "Bank", UiElementType.Panel));
        }

        private void OnUIActionSignal(UiIteractionInfo iteractionInfo)
        {
            DeltaDnaAnalytics.SendUiInteractionEvent(iteractionInfo);
        }

        /// <summary>
        /// Reports a Show action on a popup under a fixed name, because the signal carries no
        /// payload.
        /// </summary>
        private void OnNotEnoughResourcesPanelShowSignal()
        {
            DeltaDnaAnalytics.SendUiInteractionEvent(new UiIteractionInfo(UiActionType.Show, "NotEnoughResources", UiElementType.Popup));
        }


        private void OnUnlockAreaPanelShowSignal()
        {
            DeltaDnaAnalytics.SendUiInteractionEvent(new UiIteractionInfo(UiActionType.Show, "UnlockAreaPopup", UiElementType.Popup));
        }
        /// <summary>
        /// Used by the finish-load handler; a null payload is ignored and not sent.
        /// </summary>
        private void SendCustomEvent(CustomEventData eventData)
        {
            if(eventData == null)
            {
                return;
            }
            DeltaDnaAnalytics.SendCustomEvent(eventData);
        }

        private void SendTutorialStepEvent(StepType eventData)
        {
            DeltaDnaAnalytics.SendTutorialStepEvent(eventData);
        }

        private void SendTutorialStartEvent(StepType eventData)
        {
            DeltaDnaAnalytics.SendTutorialStartEvent(eventData);
        }
        
        private void SendTutorialCompletedEvent(StepType eventData)
        {
            DeltaDnaAnalytics.SendTutorialCompletedEvent(eventData);
        }

        private void OnLoadStepEvent(string stepName)
        {
            DeltaDnaAnalytics.SendLoadStepEven(stepName);
        }

        private void OnSoftTutorEnd(SoftTutorialType softTutorType)
        {
            DeltaDnaAnalytics.SendSoftTutorialCompletedEvent(softTutorType);
        }

        private void OnRequestSendEvent(RequestSendInfo requestInfoData)
        {
            DeltaDnaAnalytics.OnRequestSendEvent(requestInfoData);
        }

        private void OnRequestReceivedEvent(RequestReceivedInfo requestInfoData)
        {
            DeltaDnaAnalytics.OnRequestReceivedEvent(requestInfoData);
        }

        private void OnQuestStarted(IQuest quest)
        {
            DeltaDnaAnalytics.SendQuestStartEvent(quest);
        }

        /// <summary>
        /// Comes from the server-confirmed completion signal and passes the award list along with
        /// the quest.
        /// </summary>
        private void OnQuestCompleted(IQuest quest, List<IAwardAction> awards)
        {
            DeltaDnaAnalytics.SendQuestCompletedEvent(quest, awards);
        }

        private void OnStartProduction(ProdactionStartInfo info)
        {
            DeltaDnaAnalytics.SendStartProductionEvent(info);
        }

        private void SendTradeEvent(ILot lotData)
        {
            // Wraps the lot in AuctionInfo before sending, so all three trade signals produce the
            // same event type.
            AuctionInfo auctionInfo = new AuctionInfo(lotData);
            DeltaDnaAnalytics.SendTradeEvent(auctionInfo);
        }

        private void OnStartBuildMapObject(IMapObject mapObject)
        {
            DeltaDnaAnalytics.SendStartBuildMapObjectEvent(mapObject);
        }

        private void OnSendSkipBuildingEvent(SkipBuildingInfo buildingInfo)
        {
            DeltaDnaAnalytics.SendSkipBuildingEvent(buildingInfo);
        }

        private void OnSendSkipProductionEvent(SkipProductionInfo productInfo)
        {
            DeltaDnaAnalytics.SendSkipProductionEvent(productInfo);
        }

        private void OnSendAchievementCompletedEvent(AchievementInfo achievementInfo)
        {
            DeltaDnaAnalytics.SendAchievementCompletedEvent(achievementInfo);
        }

        private void SendOrderCompletedEvent(OrderDeskInfo orderInfo)
        {
            DeltaDnaAnalytics.SendOrderCompletedEvent(orderInfo);
        }

        private void OnOrderSended(IOrderTruck orderTruck)
        {
            // City order shipments are wrapped as CityOrderDeskInfo and sent as a city-order
            // event. This is separate from SendOrderCompletedEvent, which handles produced orders.
            DeltaDnaAnalytics.SendCityOrderCompletedEvent(new CityOrderDeskInfo(orderTruck));
        }

        private void OnGiftSentEvent(GiftInfo giftSentInfo)
        {
            DeltaDnaAnalytics.GiftSentEvent(giftSentInfo);
        }

        private void OnGiftReceivedEvent(GiftInfo giftReceivedInfo)
        {
            DeltaDnaAnalytics.GiftReceivedEvent(giftReceivedInfo);
        }

        private void OnInviteSentEvent(InviteInfo inviteSentInfo)
        {
            DeltaDnaAnalytics.InviteSentEvent(inviteSentInfo);
        }

        private void SendSocialConnectEvent(AuthorizeResult authorizeResultInfo)
        {
            // Converts the authorization result into SocialConnectInfo before it is sent.
            SocialConnectInfo socialConnectInfo = new SocialConnectInfo(authorizeResultInfo);
            DeltaDnaAnalytics.SendSocialConnectEvent(socialConnectInfo);
        }

        private void OnSendAddCrystalEvent(CrystalInfo crystalInfo)
        {
            DeltaDnaAnalytics.SendAddCrystalEvent(crystalInfo);
        }

        private void OnSendAcquisitionChannelEvent(ConversionData channelInfo)
        {
            DeltaDnaAnalytics.SendAcquisitionChannelEvent(channelInfo);
        }

        private void OnSendAdClosedEvent(AdClosedInfo adClosedInfo)
        {
            DeltaDnaAnalytics.SendAdClosedEvent(adClosedInfo);
        }

        private void OnSendAdShowEvent(AdShowInfo adShowInfo)
        {
            DeltaDnaAnalytics.SendAdShowEvent(adShowInfo);
        }

        private void OnSendAdRequestEvent(AdRequestInfo adRequestInfo)
        {
            DeltaDnaAnalytics.SendAdRequestEvent(adRequestInfo);
        }

        private void OnSendBuyMissingProductsEvent(MissingProductsInfo productsInfo)
        {
            DeltaDnaAnalytics.SendBuyMissingProductsEvent(productsInfo);
        }

        #endregion
    }
}
