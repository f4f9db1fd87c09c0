/*
 * Declares the calls the game makes into an analytics back end, one method per tracked action.
 * Many take the snapshot classes of this namespace as payload, while others pass game objects such
 * as quests, map objects or tutorial steps directly. The interface itself sets no call order, and
 * InitAnalitics receives a list of test device ids. Two SendEvent overloads separate in-app
 * purchases from social profile data.
 */
namespace Assets.Scripts.Engine.Analytics.Model.api
{
    using System.Collections.Generic;
    using Assets.Scripts.Engine.UI.Views.Popups;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.PlayerProfile.Models.Api;
    using AllaVex.GameLogic.Quests;
    using AllaVex.GameLogic.SoftCurrencyStore;
    using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
    using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;

    // Внешний сервис аналитики (привязка по имени - AnalyticsType): получает события игры в своём формате.
    // INanoAnalytics собирает события игры и передаёт их сюда.
    public interface IAnalytics
    {
        void InitAnalitics(List<string> testUdids);

        void SendEvent(IApBillingEventData eventData);

        void SendEvent(UserProfileEventData eventData);

        void SendCustomEvent(CustomEventData eventData);

        void SendBuySoftPackEvent(ISoftCurrencyBundle softBundle);

        void SendTaxesCollectedEvent(TaxesInfo taxesInfo);

        /// <summary>
        /// Level-up carries both the level-up data and the level reached.
        /// </summary>
        void SendLevelUpEvent(LevelUpStructure levelUpData, UserLevel level);

        void SendUiInteractionEvent(UiIteractionInfo iteractionInfo);

        /// <summary>
        /// The three hard-tutorial methods all take a StepType, so an implementation tells start,
        /// step and completion apart by which method is called, not by the argument.
        /// </summary>
        void SendTutorialStepEvent(StepType step);

        void SendTutorialStartEvent(StepType step);

        void SendTutorialCompletedEvent(StepType step);

        void SendSoftTutorialCompletedEvent(SoftTutorialType softTutorType);

        /// <summary>
        /// Loading steps arrive as plain strings.
        /// </summary>
        void SendLoadStepEven(string step);

        void SendTradeEvent(AuctionInfo auctionInfo);

        void SendAddCrystalEvent(CrystalInfo crystalInfo);

        void SendAcquisitionChannelEvent(ConversionData appsFlyData);

        void SendStartProductionEvent(ProdactionStartInfo info);

        void SendBuyMissingProductsEvent(MissingProductsInfo productsInfo);

        void OnUnlockSectorEvent(string sectorName);

        void SendAdClosedEvent(AdClosedInfo adClosedInfo);

        void SendAdShowEvent(AdShowInfo adShowInfo);

        void SendAdRequestEvent(AdRequestInfo adRequestInfo);

        void SendQuestStartEvent(IQuest quest);

        /// <summary>
        /// Completing a quest passes the awards list alongside the quest.
        /// </summary>
        void SendQuestCompletedEvent(IQuest quest, List<IAwardAction> awards);

        void SendAchievementCompletedEvent(AchievementInfo achievementInfo);

        void SendOrderCompletedEvent(OrderDeskInfo orderInfo);

        void SendCityOrderCompletedEvent(CityOrderDeskInfo orderInfo);

        /// <summary>
        /// Both gift methods take a GiftInfo: GiftPlayerId is the recipient here and the sender in
        /// GiftReceivedEvent.
        /// </summary>
        void GiftSentEvent(GiftInfo giftSentInfo);

        void GiftReceivedEvent(GiftInfo giftReceivedInfo);

        void OnRequestSendEvent(RequestSendInfo requestInfoData);

        /// <summary>
        /// Sent and received requests use different payload types.
        /// </summary>
        void OnRequestReceivedEvent(RequestReceivedInfo requestInfoData);

        void InviteSentEvent(InviteInfo inviteSentInfo);

        void SendSocialConnectEvent(SocialConnectInfo socialConnectInfo);

        void SendStartBuildMapObjectEvent(IMapObject mapObject);

        void SendRepairBuildingEvent(IMapBuilding buildingInfo);

        void SendSkipProductionEvent(SkipProductionInfo itemProductionInfo);

        void SendSkipBuildingEvent(SkipBuildingInfo buildingInfo);
    }
}
