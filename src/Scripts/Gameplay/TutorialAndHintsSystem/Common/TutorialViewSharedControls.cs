/*
 * Exposes the tutorial's shared scene objects (look-at overlays, map-object pointer, full UI
 * blocker, dialogue controller, popups and buttons) to other tutorial code through read-only
 * properties backed by inspector-assigned fields. After injection, PostConstruct subscribes to
 * three signals. The switch-off signal shows or hides the four highlighting and blocking elements
 * together. The step-started signal decides whether the skip button is visible, and the finish
 * signal hides it. The three HUD category buttons come from the UI manager's HudView, which is
 * looked up on first use and then cached. SkipTutorial sets the profile to the finished step,
 * completes the current step view's actions and hides everything.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.Engine.UI.UIAnimations;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialViewSharedControls : View, ITutorialViewSharedControls
    {
        [SerializeField]
        private TutorialLookAtControllerOverlay _tutorialLookAtControllerOverlay;
        [SerializeField]
        private TutorialLookAtControllerWorldSpace _tutorialLookAtControllerWorldSpace;
        [SerializeField]
        private TutorialLookAtMapObject _tutorialLookAtMapObject;
        [SerializeField]
        private BuyPopupView _buyPopupView;
        [SerializeField]
        private ReplicsController _replicsController;
        [SerializeField]
        private TutorialFullUIBlocker _fullBlockerGUI;
        [SerializeField]
        private Button _popupConfirmButton;
        [SerializeField]
        private Button _confirmBuildButton;
        [SerializeField]
        private HowToController _howToController;
        [SerializeField]
        private LoaderPanelView _loaderPanel;
        [SerializeField]
        private CanvasObjectFlyEffect _cloudAnimation;
        [SerializeField]
        private TutorialMapObjects _tutorialMapObjects;
        [SerializeField]
        private Button _skipTutorialButton;

        /// <summary>
        /// Shared by the three HUD button getters, so whichever getter runs first does the
        /// UIManager lookup and the others reuse it.
        /// </summary>
        private HudView _cachedHudView;

        public TutorialLookAtControllerOverlay TutorialLookAtControllerOverlay => _tutorialLookAtControllerOverlay;

        public TutorialLookAtControllerWorldSpace TutorialLookAtControllerWorldSpace => _tutorialLookAtControllerWorldSpace;

        public TutorialLookAtMapObject TutorialLookAtMapObject => _tutorialLookAtMapObject;

        public TutorialFullUIBlocker FullBlockerGUI => _fullBlockerGUI;

        public ReplicsController ReplicsController => _replicsController;

        public BuyPopupView BuyPopupView => _buyPopupView;

        public TutorialMapObjects TutorialMapObjects => _tutorialMapObjects;

        public LoaderPanelView LoaderPanel => _loaderPanel;

        public CanvasObjectFlyEffect CloudAnimation => _cloudAnimation;

        public Button ConfirmBuildButton => _confirmBuildButton;

        public Button PopupConfirmButton => _popupConfirmButton;

        /// <summary>
        /// Reads the city button from the cached HudView, fetching the panel from UIManager first
        /// if nothing is cached yet.
        /// </summary>
        public Button CityBuildingsButton
        {
            get
            {
                if (_cachedHudView == null)
                {
                    _cachedHudView = UIManager.GetPanel<HudView>();
                }
                return _cachedHudView.ButtonCity;
            }
        }

        /// <summary>
        /// Same lazy lookup as CityBuildingsButton, returning the agro button.
        /// </summary>
        public Button FarmBuildingsButton
        {
            get
            {
                if (_cachedHudView == null)
                {
                    _cachedHudView = UIManager.GetPanel<HudView>();
                }
                return _cachedHudView.ButtonAgro;
            }
        }

        /// <summary>
        /// Same lazy lookup as CityBuildingsButton, returning the industrial button.
        /// </summary>
        public Button IndustrialBuildingsButton
        {
            get
            {
                if (_cachedHudView == null)
                {
                    _cachedHudView = UIManager.GetPanel<HudView>();
                }
                return _cachedHudView.ButtonIndustrial;
            }
        }

        public HowToController HowToController => _howToController;

        /// <summary>
        /// These injected signals and models are only set once injection has run, so the listeners
        /// are added in the PostConstruct method rather than earlier.
        /// </summary>
        [Inject]
        public SwitchOffTutorialSignal jSwitchOffTutorialSignal { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public SignalOnTutorialStepStarted jSignalOnTutorialStepStarted { get; set; }

        [Inject]
        public SignalOnFinishTutorial jSignalOnFinishTutorial { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            jSwitchOffTutorialSignal.AddListener(SwitchTutorial);
            jSignalOnTutorialStepStarted.AddListener(OnTutorialStepStarted);
            jSignalOnFinishTutorial.AddListener(OnFinishTutorial);
        }

        private void OnFinishTutorial()
        {
            _skipTutorialButton.gameObject.SetActive(false);
        }

        private void OnTutorialStepStarted(StepType stepType, System.Action action)
        {
            // The button shows only when build settings allow skipping and the step lies strictly
            // between None and TutorialFinished. For example, with skipping allowed, a
            // TutorialFinished step gives false and the button hides.
            _skipTutorialButton.gameObject.SetActive(jBuildSettings.AllowSkipTutorial && stepType > StepType.None && stepType < StepType.TutorialFinished);
        }

        /// <summary>
        /// The four elements are toggled as a group so the highlights and the input blocker never
        /// disagree. The current replica is hidden in both branches.
        /// </summary>
        private void SwitchTutorial(bool isEnabled)
        {
            if (isEnabled)
            {
                _tutorialLookAtControllerOverlay.Show();
                _tutorialLookAtControllerWorldSpace.Show();
                TutorialLookAtMapObject.Show();
                FullBlockerGUI.Show();
            }
            else
            {
                _tutorialLookAtControllerOverlay.Hide();
                _tutorialLookAtControllerWorldSpace.Hide();
                TutorialLookAtMapObject.Hide();
                FullBlockerGUI.Hide();
            }
            _replicsController.HideReplic();
        }

        /// <summary>
        /// The profile step is set to TutorialFinished before the current view is completed, so
        /// anything reading the step during the callbacks sees the tutorial as finished. This
        /// relies on jHardTutorial.CurrentTutorialView having been set, which happens when a
        /// HardTutorialView handles a step-started signal.
        /// </summary>
        public void SkipTutorial()
        {
            jPlayerProfile.TutorialStep = StepType.TutorialFinished;
            jHardTutorial.CurrentTutorialView.CompleteAllActions();
            jHardTutorial.CurrentTutorialView.ActionCompletedCallback();
            SwitchTutorial(false);
            _skipTutorialButton.gameObject.SetActive(false);
        }
    }
}
