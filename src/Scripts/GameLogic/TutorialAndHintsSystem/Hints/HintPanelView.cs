/*
 * Drives the HUD hint panel: a phone button that rings while a hint is active, an info panel with
 * the hint text and a character portrait, and an optional go-to button. Hint launches,
 * hint-activity changes, other panels opening, and camera zoom or swipe all arrive as signals
 * subscribed in PostConstruct. Each handler adjusts _currentHint, _isPhonePicked or GoToClicked
 * and then calls UpdatePanel. UpdatePanel derives phone and info visibility from those flags plus
 * jHintsSystem.IsSomeHintNowWorking. For hints with no go-to target, clicking the phone also
 * counts as the go-to click.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.GameLogic.Utilites;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintPanelView : UIPanelView
    {
        [SerializeField] private GameObject _phonePickedImage;
        [SerializeField] private GameObject _phoneCallsImage;
        [SerializeField] private GameObject _infoPanel;

        [SerializeField] private TextMeshProUGUI _goToButtonText;
        [SerializeField] private TextMeshProUGUI _hintDescriptionText;

        public GameObject GirlImage;
        public GameObject AfroamericanImage;
        public GameObject FarmerImage;

        public HudView ViewHud;

        [SerializeField] private GameObject _buttonHint;
        [SerializeField] private Button _goToButton;

        private bool _isPhonePicked;
        private bool GoToClicked;
        private IHint _currentHint;

        [Inject] public IHintsSystem jHintsSystem { get; set; }
        [Inject] public IDebug jDebug { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IMapObjectsData jMapObjectsData { get; set; }
        [Inject] public SignalOnHintGoToButtonClicked jSignalOnHintGoToButtonClicked { get; set; }
        [Inject] public SignalLaunchHint jSignalLaunchHint { get; set; }
        [Inject] public ZoomCameraSignal jSignalOnZoomCamera { get; set; }
        [Inject] public SignalOnCameraSwiped jSwipeCameraSignal { get; set; }
        [Inject] public SignalOnCityMapLoaded jSignalOnCityMapLoaded { get; set; }
        [Inject] public SignalOnHintButtonClick jSignalOnHintButtonClick { get; set; }
        [Inject] public SignalOnHintActivityChanged jSignalOnHintActivityChanged { get; set; }

        /// <summary>
        /// True only when there is a current hint that has both a TargetSector and a
        /// TroubleBuildingID; otherwise the go-to button is hidden.
        /// </summary>
        public bool GoToButtonEnable
        {
            get
            {
                if (_currentHint == null)
                {
                    return false;
                }

                if (_currentHint.TargetSector == null)
                {
                    return false;
                }

                if (_currentHint.TroubleBuildingID == null)
                {
                    return false;
                }

                return true;
            }
        }

        [PostConstruct]
        public void PostConstruct()
        {
            // Removing before adding keeps a repeated PostConstruct from subscribing
            // OnHintLaunched twice.
            jSignalLaunchHint.RemoveListener(OnHintLaunched);
            jSignalLaunchHint.AddListener(OnHintLaunched);

            // Zoom and swipe pass null, which always passes HidePanel's test, so any camera move
            // closes the info panel.
            jSignalOnShownPanel.AddListener(HidePanel);
            jSignalOnZoomCamera.AddListener(f => HidePanel(null));
            jSwipeCameraSignal.AddListener(_ => HidePanel(null));
            // When no hint is running any more, UpdatePanel takes the no-go-to branch with
            // IsSomeHintNowWorking false, leaving only the picked-phone image shown, and then
            // returns because _currentHint is null.
            jSignalOnHintActivityChanged.AddListener(delegate(bool isSomeHintNowWorking)
            {
                if (isSomeHintNowWorking == false)
                {
                    _buttonHint.SetActive(false);
                    _currentHint = null;
                    _isPhonePicked = false;
                    UpdatePanel();
                }
            });
        }

        /// <summary>
        /// Does not hide this view; it only clears _isPhonePicked to close the info panel. It
        /// ignores this panel itself and the two tutorial overlays, so those don't collapse the
        /// hint.
        /// </summary>
        protected virtual void HidePanel(UIPanelView panel)
        {
            if (panel != this && !(panel is TutorialFullUIBlocker) && !(panel is TutorialLookAtController))
            {
                _isPhonePicked = false;
                UpdatePanel();
            }
        }

        /// <summary>
        /// A new hint resets both the go-to and phone flags, so the ringing image shows again while
        /// a hint is working.
        /// </summary>
        void OnHintLaunched(IHint hint, System.Action<bool> successCompleteHintAction)
        {
            GoToClicked = false;
            _currentHint = hint;
            _buttonHint.SetActive(true);
            _isPhonePicked = false;

            UpdatePanel();
        }

        private void UpdatePanel()
        {
            // Example with a go-to target and a hint running: unclicked and unpicked shows only
            // the ringing phone; picking it shows the picked phone and the info panel; after
            // go-to, only the picked phone shows. Without a target, GoToClicked is ignored.
            if (GoToButtonEnable)
            {
                _phonePickedImage.SetActive(GoToClicked || _isPhonePicked || !jHintsSystem.IsSomeHintNowWorking);
                _phoneCallsImage.SetActive(!GoToClicked && !_isPhonePicked && jHintsSystem.IsSomeHintNowWorking);
                _infoPanel.SetActive(!GoToClicked && _isPhonePicked && jHintsSystem.IsSomeHintNowWorking);
            }
            else
            {
                _phonePickedImage.SetActive(_isPhonePicked || !jHintsSystem.IsSomeHintNowWorking);
                _phoneCallsImage.SetActive(!_isPhonePicked && jHintsSystem.IsSomeHintNowWorking);
                _infoPanel.SetActive(_isPhonePicked && jHintsSystem.IsSomeHintNowWorking);
            }

            if (_currentHint == null)
            {
                return;
            }

            // Picks the portrait by comparing TargetSector with three fixed values. A sector
            // matching none of them leaves all three portraits hidden, while no sector shows the
            // girl.
            if (_currentHint.TargetSector != null)
            {
                GirlImage.SetActive(_currentHint.TargetSector == 1);
                AfroamericanImage.SetActive(_currentHint.TargetSector == 3);
                FarmerImage.SetActive(_currentHint.TargetSector == 5);
            }
            else
            {
                GirlImage.SetActive(true);
                AfroamericanImage.SetActive(false);
                FarmerImage.SetActive(false);
            }

            _goToButton.gameObject.SetActive(GoToButtonEnable);

            // The description is rebuilt from the current hint on every update.
            _hintDescriptionText.text = LocalizationKeyConstants.GetStringForHint(_currentHint, jMapObjectsData);

            if (GoToButtonEnable)
            {
                _goToButtonText.text = Singleton<LocalizationMLS>.Instance.GetText("INFO_BTN_GO_TO");
            }
        }

        public void OnPhoneButtonClicked()
        {
            if (_currentHint == null)
            {
                return;
            }

            _isPhonePicked = !_isPhonePicked;
            jSignalOnHintButtonClick.Dispatch(_isPhonePicked);
            jDebug.Log("HintSystem: Hint panel" + (_isPhonePicked ? "opened" : " closed"));

            UpdatePanel();

            // For hints without a target, both opening and closing the phone dispatch the go-to
            // signal at once.
            if (!GoToButtonEnable)
            {
                OnGoToClicked();
            }
        }

        /// <summary>
        /// The signal is dispatched before GoToClicked is set. Only hints with a target re-run
        /// UpdatePanel here, through HidePanel(null).
        /// </summary>
        public void OnGoToClicked()
        {
            jSignalOnHintGoToButtonClicked.Dispatch();
            GoToClicked = true;
            if (GoToButtonEnable)
            {
                HidePanel(null);
            }

            jDebug.Log("HintSystem: GoTo button clicked");
        }
    }
}
