/*
 * Runs a rewarded-video panel through a VideoStatus state machine. Callbacks from the ads wrapper
 * set the status, and UpdatePanel turns that status into banner, container, text and button state.
 * While a video is available, UpdatePanel fetches a reward preview from the server. Once a video
 * is watched, it fetches the real reward items, and the button then claims them, runs each award,
 * plays its animation and resets for the next video. _videoVatched lasts across hide and show, so
 * an unclaimed reward stays claimable, and _isWaitForServer stops server requests from
 * overlapping.
 */
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using TMPro;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.UI.Core.Components;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.UI.Extensions;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;



using Newtonsoft.Json.Linq;

using AllaVex.Engine.UI.Extensions;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;


namespace AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel
{
    public class CinemaPanelView : UIPanelView
    {
        #region Serialized Fields

        [SerializeField]
        private GameObject _videoEnabledBanner;
        [SerializeField]
        private TextMeshProUGUI _videoText;

        [SerializeField]
        private GameObject _rewardContainerEnabled;
        [SerializeField]
        private GameObject _rewardContainerDisabled;

        [SerializeField]
        private TextMeshProUGUI _buttonText;
        [SerializeField]
        private GameObject _rewardHighlight;

        [SerializeField]
        private ItemContainer _rewardItemsContainer;
        [SerializeField]
        private VideoRewardItem _rewardItemPrefab;
        [SerializeField]
        private Sprite _premiumIcon;
        [SerializeField]
        private Sprite _nanoGemIcon;

        [SerializeField]
        private Button _bottomButton;

        #endregion

        #region Private Fields

        /// <summary>
        /// Becomes true only on a successful watch callback and false only after a successful
        /// claim. While it is true, UpdatePanel and Show force VideoStatus back to VideoVatched
        /// whatever the ads wrapper reports.
        /// </summary>
        private bool _videoVatched;

        /// <summary>
        /// True from the moment a reward request is sent until its callback runs. GetRewardItem,
        /// GetRewardInfo and ClimeReward all return at once while it is set, so only one of them is
        /// pending at a time.
        /// </summary>
        private bool _isWaitForServer;

        #endregion

        #region Properties

        [Inject]
        public IAdsWrapper jAdsWrapper { get; set; }

        [Inject]
        public SignalOnCinenaVideoWatched jSignalOnCinenaVideoWatched { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

        [Inject]
        public SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }

        public VideoStatus VideoStatus { get; private set; }
        public Button BottomButton { get { return _bottomButton; } }

        #endregion

        #region Methods

        protected override void Awake()
        {
            base.Awake();

            // The container is prepared with the prefab here, so later AddItem calls in the server
            // callbacks can produce VideoRewardItem rows.
            _rewardItemsContainer.InstaniteContainer(_rewardItemPrefab);
        }

        private void VideoEnabledCallback(bool result)
        {
            // Once a video is watched, availability events are ignored, so they cannot replace the
            // unclaimed VideoVatched state with VideoEnabled or NotEnabledVideo.
            if (_videoVatched)
                return;

            VideoStatus = jAdsWrapper.IsVideoAdAvailable ? VideoStatus.VideoEnabled : VideoStatus.NotEnabledVideo;
            jDebug.Log("VIDEO: video enabled callback: " + VideoStatus);

            // The fetch methods skip work while the container holds items, so the items are
            // cleared first to make UpdatePanel fetch again for the new status.
            _rewardItemsContainer.ClearCurrentItems();
            UpdatePanel();
        }

        private void VideoWatchedCallback(bool result)
        {
            // A successful watch latches _videoVatched. A failed or skipped watch falls back to
            // whatever the ads wrapper now reports, and asks for a new video if none is ready.
            if (result)
            {
                _videoVatched = true;
                VideoStatus = VideoStatus.VideoVatched;
            }
            else
            {
                VideoStatus = jAdsWrapper.IsVideoAdAvailable ? VideoStatus.VideoEnabled : VideoStatus.NotEnabledVideo;
                if (VideoStatus == VideoStatus.NotEnabledVideo)
                    jAdsWrapper.RequestEnabledVideo();
            }
            jDebug.Log("VIDEO: video watched callback: " + VideoStatus);

            // Clearing the preview rows lets GetRewardItem, which UpdatePanel calls for
            // VideoVatched, fill the container with the rewards actually granted.
            _rewardItemsContainer.ClearCurrentItems();
            UpdatePanel();
        }

        public void OnVideoButtonPress()
        {
            // The button is disabled before anything else so a second tap cannot start another
            // claim or video. UpdatePanel or the claim callback sets interactability again from
            // the status.
            _bottomButton.interactable = false;
            if (VideoStatus == VideoStatus.VideoVatched)
            {
                ClimeReward();
                jSignalOnCinenaVideoWatched.Dispatch();
                // Returns without UpdatePanel because ClimeReward's server callback refreshes the
                // panel once the claim is resolved.
                return;
            }
            else if (VideoStatus == VideoStatus.VideoEnabled)
            {
                jAdsWrapper.ShowVideo();
                // VideoVatching keeps the enabled layout in UpdatePanel, but the button stays
                // disabled until a watch callback arrives.
                VideoStatus = VideoStatus.VideoVatching;
            }

            UpdatePanel();

        }

        /// <summary>
        /// Fetches the rewards granted for the watched video. It returns when a request is already
        /// pending or when rows are already shown, so repeated UpdatePanel calls in the
        /// VideoVatched state fetch only once. The button stays disabled until a non-null list
        /// arrives.
        /// </summary>
        private void GetRewardItem()
        {
            if (_isWaitForServer)
                return;


            if (_rewardItemsContainer.CurrentItems.Count > 0)
                return;

            _bottomButton.interactable = false;
            _rewardItemsContainer.ClearCurrentItems();

            _isWaitForServer = true;
            jServerCommunicator.GetRewardItemForVideo(delegate (List<IAwardAction> rewards)
            {
                if (rewards == null)
                {
                    jDebug.LogError("Get video reward form server returns null");
                    _isWaitForServer = false;
                    return;
                }

                foreach (IAwardAction reward in rewards)
                {
                    VideoRewardItem videoRewardItem = _rewardItemsContainer.AddItem() as VideoRewardItem;
                    // Granted rewards pass false for the splitter, so premium and nano-gem rows
                    // never show a delimiter here. A product row can still show one when more than
                    // one row exists.
                    SetReward(videoRewardItem, reward, false);

                    _rewardHighlight.SetActive(true);
                }

                _bottomButton.interactable = true;
                _isWaitForServer = false;
            });
        }

        /// <summary>
        /// Picks the icon from the award type. Resources use the product sprite of the
        /// GiveProductAward, and if that sprite is missing the row is still filled after an error
        /// is logged. Premium currency and nano gems use the serialized icons. Any other type
        /// leaves the row untouched. A delimiter needs more than one row in the container: a count
        /// of 1 gives none, and a count of 2 or more gives one for products, or isSplitterVisible
        /// for premium and nano gems.
        /// </summary>
        private void SetReward(VideoRewardItem item, IAwardAction reward, bool isSplitterVisible)
        {
            if (reward.AwardType == AwardActionTypes.Resources)
            {
                Sprite productSprite = jProductTextureContainer.GetProductSprite((reward as GiveProductAward).Product);
                if (productSprite == null)
                {
                    jDebug.LogError("Cinema reward: Product " + (reward as GiveProductAward).Product.Value + " sprite not found!");
                }
                item.SetProduct(productSprite, reward.AwardCount, _rewardItemsContainer.CurrentItems.Count > 1);
            }
            else if (reward.AwardType == AwardActionTypes.PremiumCurrency)
            {
				item.SetPremium(_premiumIcon, reward.AwardCount, _rewardItemsContainer.CurrentItems.Count <= 1 ? false : isSplitterVisible);
            }
            else if (reward.AwardType == AwardActionTypes.NanoGems)
            {
                item.SetPremium(_nanoGemIcon, reward.AwardCount, _rewardItemsContainer.CurrentItems.Count <= 1 ? false : isSplitterVisible);
            }
        }

        /// <summary>
        /// Fetches the preview of rewards offered for the next video. It has the same pending and
        /// non-empty guards as GetRewardItem, but it does not disable the button first. It allows
        /// the splitter on premium and nano-gem rows.
        /// </summary>
        private void GetRewardInfo()
        {
            if (_isWaitForServer)
                return;

            if (_rewardItemsContainer.CurrentItems.Count > 0)
                return;

            _isWaitForServer = true;

            jServerCommunicator.GetRewardInfoForVideo(
                delegate (List<IAwardAction> rewards)
                {
                    if (rewards == null)
                    {
                        jDebug.LogError("Get video enabled rewards form server returns null");
                        _isWaitForServer = false;
                        return;
                    }

                    foreach (IAwardAction reward in rewards)
                    {
                        VideoRewardItem videoRewardItem = _rewardItemsContainer.AddItem() as VideoRewardItem;
                        SetReward(videoRewardItem, reward, true);
                    }

                    _bottomButton.interactable = true;
                    _isWaitForServer = false;
                });

        }

        private void ClimeReward()
        {
            if (_isWaitForServer)
                return;

            _bottomButton.interactable = false;
            _isWaitForServer = true;
            // The secret key from build settings is sent with the claim. The callback either
            // restores the panel after a null reply, or runs every returned award.
            jServerCommunicator.ClimeRewardForVideo
            (
                jBuildSettings.FiberVideoSecretKey,
                delegate (List<IAwardAction> rewards)
                {
                    if (rewards == null)
                    {
                        jDebug.LogError("Clime video reward form server returns null");
                        _isWaitForServer = false;
                        UpdatePanel();
                        return;
                    }

                    // Reward i is paired with row i of the container for its animation start
                    // point, so the container must hold at least as many rows as the server
                    // returns rewards.
                    for ( int i = 0; i < rewards.Count; i++)
                    {
                        rewards[i].Execute();

                        VideoRewardItem rewardItem = _rewardItemsContainer.CurrentItems[i] as VideoRewardItem;
                        ShowAnimation(rewardItem, rewards[i].AwardType, rewards[i].AwardCount);
                    }

                    // Rows are cleared before the status is reset, so the UpdatePanel call below
                    // finds an empty container and fetches a fresh preview when a video is
                    // available.
                    _rewardItemsContainer.ClearCurrentItems();

                    _videoVatched = false;
                    VideoStatus = jAdsWrapper.IsVideoAdAvailable ? VideoStatus.VideoEnabled : VideoStatus.NotEnabledVideo;
                    if (VideoStatus == VideoStatus.NotEnabledVideo)
                        jAdsWrapper.RequestEnabledVideo();

                    _isWaitForServer = false;
                    
                    UpdatePanel();
                }
            );
        }

        /// <summary>
        /// Premium currency flies to PremiumCoins and anything else flies to Warehouse with the
        /// row's product sprite. Both start from the row's screen position, converted to world
        /// space by the main camera. Nano gems are only dispatched with their count, with no
        /// position.
        /// </summary>
        private void ShowAnimation(VideoRewardItem item, AwardActionTypes awardType, int count)
        {
            switch (awardType)
            {
                case AwardActionTypes.PremiumCurrency:
                    jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(item.transform.position), FlyDestinationType.PremiumCoins, null, count.ToString());
                    break;
                case AwardActionTypes.NanoGems:
                    jSignalOnNanoGemsDropped.Dispatch(count);
                    break;
                default:
                    jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(item.transform.position), FlyDestinationType.Warehouse, item.ProductIcon.sprite, count.ToString());
                    break;
            }

        }

        /// <summary>
        /// The highlight is cleared and the latched watch state is applied first. Then the button
        /// is enabled only for VideoEnabled or VideoVatched. The switch sets banners, containers
        /// and localized texts, and the NotEnabledVideo case leaves the button text as it was. The
        /// preview fetch runs after the switch, and only for VideoEnabled.
        /// </summary>
        public void UpdatePanel()
        {
            _rewardHighlight.SetActive(false);
            if (_videoVatched)
                VideoStatus = VideoStatus.VideoVatched;
            
            _bottomButton.interactable = VideoStatus == VideoStatus.VideoEnabled ||
                                        VideoStatus == VideoStatus.VideoVatched;

            switch (VideoStatus)
            {
                case VideoStatus.VideoEnabled:
                case VideoStatus.VideoVatching:
                    _videoEnabledBanner.SetActive(true);
                    _rewardContainerEnabled.SetActive(true);
                    _rewardContainerDisabled.SetActive(false);
                    _videoText.text = Singleton<LocalizationMLS>.Instance.GetText("CINEMA_MSG_HAS_VIDEO");
                    _buttonText.text = Singleton<LocalizationMLS>.Instance.GetText("CINEMA_BTN_PLAY_VIDEO");
                    break;
                case VideoStatus.VideoVatched:
                    // The fetch for granted rewards starts before the visuals are set. Its own
                    // guards make repeat calls harmless.
                    GetRewardItem();
                    _videoEnabledBanner.SetActive(true);
                    _rewardContainerEnabled.SetActive(true);
                    _rewardContainerDisabled.SetActive(false);
                    _videoText.text = Singleton<LocalizationMLS>.Instance.GetText("CINEMA_MSG_WACHED_VIDEO");
                    _buttonText.text = Singleton<LocalizationMLS>.Instance.GetText("SHARED_BTN_CLAIM");
                    break;
                case VideoStatus.NotEnabledVideo:
                    _videoEnabledBanner.SetActive(false);
                    _rewardContainerEnabled.SetActive(false);
                    _rewardContainerDisabled.SetActive(true);
                    _videoText.text = Singleton<LocalizationMLS>.Instance.GetText("CINEMA_MSG_NO_VIDEO");
                    break;
            }

            if (VideoStatus == VideoStatus.VideoEnabled)
                GetRewardInfo();
        }

        #endregion

        #region UIPanelView

        public override void Show()
        {
            // Until the hard tutorial is completed the panel is not shown and no ads listeners are
            // added.
            if (!jHardTutorial.IsTutorialCompleted)
                return;

            base.Show();

            // These listeners stay in place until Hide, so ads callbacks reach the panel only
            // while it is shown.
            jAdsWrapper.VideoVatched.AddListener(VideoWatchedCallback);
            jAdsWrapper.VideoEnabled.AddListener(VideoEnabledCallback);

            // An unclaimed watched video goes straight to the claim state without asking the ads
            // wrapper about availability.
            if (_videoVatched)
            {
                VideoStatus = VideoStatus.VideoVatched;
                UpdatePanel();
                return;
            }
            else
            {
                VideoStatus = jAdsWrapper.IsVideoAdAvailable ? VideoStatus.VideoEnabled : VideoStatus.NotEnabledVideo;
                // Asking for a video when none is available lets a later VideoEnabled event switch
                // the panel to the enabled layout.
                if (VideoStatus == VideoStatus.NotEnabledVideo)
                    jAdsWrapper.RequestEnabledVideo();

                UpdatePanel();
            }
        }

        public override void Hide()
        {
            // Listeners are removed before base.Hide, so ads callbacks stop updating the panel
            // once it is closed.
            jAdsWrapper.VideoVatched.RemoveListener(VideoWatchedCallback);
            jAdsWrapper.VideoEnabled.RemoveListener(VideoEnabledCallback);
            base.Hide();
        }

        #endregion
    }
}
