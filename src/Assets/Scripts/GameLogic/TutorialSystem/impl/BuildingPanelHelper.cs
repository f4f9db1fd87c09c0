/*
 * Shows one-off helper replicas the first time certain UI situations arise: the cinema, shop or
 * market panel opening, or a production slot starting while the player holds crystals. Each
 * trigger checks its own PlayerPrefs flag and sets it to 1 before showing anything, so a trigger
 * fires only while its flag is not 1. ShowHelper picks a character by the current map's sector,
 * shows the localized replica, blocks the whole UI, can spotlight one button, and starts a
 * timeout. When it expires, HideHelper undoes all of that.
 */
using System.Linq;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine;
using Assets.Scripts.Engine.UI.Views.Trade.Tabs;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.mediation.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class BuildingPanelHelper : View
    {
        [SerializeField]
        private ReplicsController _replicsController;
        [SerializeField] private TutorialLookAtControllerOverlay _tutorialLookAtControllerOverlay;
        /// <summary>
        /// Delay passed to SetTimeout before HideHelper removes the replica, the blocker and any
        /// highlight.
        /// </summary>
        [SerializeField] private float _secondsToHideReplic;
        [SerializeField] private TutorialFullUIBlocker _tutorialFullUIBlocker;

        [SerializeField] private GameObject _watchAdButton;
        [SerializeField] private GameObject _boostButton;

        /// <summary>
        /// Pending auto-hide timeout; it is null before the first helper and after HideHelper runs.
        /// </summary>
        private ITimer _timer;

        [Inject]
        public virtual SignalOnShownPopUpPanel jSignalOnShownPopUpPanel { get; set; }
        [Inject]
        public virtual SignalOnHidePopUpPanel jSignalOnHidePopUpPanel { get; set; }
        [Inject]
        public SignalFactoryProduceSlotStarted jSignalFactoryProduceSlotStarted { get; set; }
        [Inject]
        public Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers.SignalOnMineProduceSlotStarted jSignalOnMineProduceSlotStarted { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }
        [Inject]
        public ITimerManager jTimerManager { get; set; }
        
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        /// <summary>
        /// Runs after injection, so the injected signals exist to subscribe to; the hide-panel
        /// signal is injected but not subscribed here.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            jSignalOnShownPopUpPanel.AddListener(OnPanelShown);
            jSignalFactoryProduceSlotStarted.AddListener(OnProduceSlotStarted);
            jSignalOnMineProduceSlotStarted.AddListener(OnProduceSlotStarted);
        }

        /// <summary>
        /// Each panel type has its own flag key, so the first opening of each panel shows its
        /// helper and later openings find the flag at 1 and do nothing.
        /// </summary>
        private void OnPanelShown(UIPanelView panelView)
        {
            if (panelView is CinemaPanelView)
            {
                if (PlayerPrefs.GetInt("Cinema_Showed") != 1)
                {
                    PlayerPrefs.SetInt("Cinema_Showed", 1);
                    // The cinema helper highlights the watch-ad button and keeps the default left
                    // position.
                    ShowHelper("HELPER_CINEMA", ReplicPosition.Left, _watchAdButton);
                }
            }
            if (panelView is ShopPanelView)
            {
                if (PlayerPrefs.GetInt("BuyTab_Showed") != 1)
                {
                    PlayerPrefs.SetInt("BuyTab_Showed", 1);
                    // The shop and market helpers use the default left position and highlight
                    // nothing.
                    ShowHelper("HELPER_TRADE_SHOP");
                }
            }
            if (panelView is MarketPanelView)
            {
                if (PlayerPrefs.GetInt("SellTab_Showed") != 1)
                {
                    PlayerPrefs.SetInt("SellTab_Showed", 1);
                    ShowHelper("HELPER_TRADE_MARKET");
                }
            }
        }

        private void OnProduceSlotStarted(Id_IMapObject obj)
        {
            // Exits early when the boost helper was already shown or the crystal pack list is
            // empty.
            if (PlayerPrefs.GetInt("Boost_Showed") == 1 || jPlayerProfile.PlayerResources.Crystals.Count <= 0)
                return;

            // At least one pack needs a positive count: packs with counts 0 and 3 pass, but all
            // zeros fail. A failing check keeps both listeners, so later slot starts try again.
            if (jPlayerProfile.PlayerResources.Crystals.Any(crystallPackData => crystallPackData.count > 0))
            {
                // Unsubscribes from both produce signals, so this view shows the boost helper at
                // most once even before the flag is read again.
                jSignalFactoryProduceSlotStarted.RemoveListener(OnProduceSlotStarted);
                jSignalOnMineProduceSlotStarted.RemoveListener(OnProduceSlotStarted);

                PlayerPrefs.SetInt("Boost_Showed", 1);
                ShowHelper("HELPER_BOOST", ReplicPosition.Right, _boostButton);
            }
        }

        private void ShowHelper(string replicTextKey, ReplicPosition replicPosition = ReplicPosition.Left, GameObject objectToHighLight = null)
        {
            // Girl stays the character for any sector id other than Industrial or Farm.
            var character = ReplicCharacter.Girl;
            switch (jGameManager.CurrentCityMap.BusinessSectorId.Value)
            {
                case (int)BusinessSectorIds.Industrial:
                    character = ReplicCharacter.Engineer;
                    break;
                case (int)BusinessSectorIds.Farm:
                    character = ReplicCharacter.Farmer;
                    break;
            }

            _replicsController.SaySomeText(
                character,
                Singleton<LocalizationMLS>.Instance.GetText(replicTextKey),
                replicPosition, CharacterExpression.LookAt, false);

            // The blocker covers the whole UI until HideHelper runs.
            _tutorialFullUIBlocker.Show();

            if (objectToHighLight != null)
            {
                _tutorialLookAtControllerOverlay.Show();
                _tutorialLookAtControllerOverlay.LookAtUIObject(objectToHighLight, VeilParams.Default);
            }

            // A helper shown while another is still pending cancels the old timeout first, so that
            // timeout cannot hide the new replica early.
            if (_timer != null && _timer.IsEnabled)
            {
                _timer.CancelTimeout();
            }

            _timer = jTimerManager.SetTimeout(_secondsToHideReplic, HideHelper);
        }

        /// <summary>
        /// Target of the timeout; clearing the reference lets the next ShowHelper skip the cancel
        /// step.
        /// </summary>
        private void HideHelper()
        {
            if (_timer != null)
            {
                _timer.CancelTimeout();
                _timer = null;
            }

            // Hides the overlay even when the helper highlighted nothing, and also takes down the
            // blocker and the replica.
            _tutorialLookAtControllerOverlay.Hide();
            _tutorialFullUIBlocker.Hide();
            _replicsController.HideReplic();
        }
    }
}
