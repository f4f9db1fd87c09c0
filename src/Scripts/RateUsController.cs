/*
 * Decides when to show the rate prompt. Once the player reaches a configured level, it accumulates
 * time only while the app is loaded and no panels, loader or prompt are open, and it shows the
 * prompt when a random target is reached. An Ok answer saves the rated flag, opens the store page
 * and disables this object. Any other answer re-reads the saved flag and restarts the countdown.
 */
using AllaVex.Engine.UI;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using strange.extensions.mediation.impl;
using UnityEngine;

using AllaVex.Engine.UI.Extensions.LoaderPanel;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    public class RateUsController : View
    {
        private bool _isAlreadyRated;
        private bool _rateAppShowed;

        private LoaderPanelView _loader;

        private float _currentTime;
        private float _targetTime;

        private bool _waitForPopup;

        [SerializeField]
        private float _rateMinTime = 200;
        [SerializeField]
        private float _rateMaxTime = 1000;

        [Inject] public IBuildSettings BuildSettings { get; set; }
        [Inject] public IPopupManager PopupManager { get; set; }
        [Inject] public IUIManager jUIManager { get; set; }
        [Inject] public IPlayerProfile PlayerProfile { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }

        protected override void Start()
        {
            base.Start();

            // Any nonzero stored value, written by this class or by the popup's Later toggle,
            // suppresses all prompts.
            this._isAlreadyRated = PlayerPrefs.GetInt("is_show_rate_popup") != 0;
            this._loader = UIManager.GetPanel<LoaderPanelView>();

            this.StartTiming();
        }

        private void StartTiming()
        {
            if (this._isAlreadyRated)
                return;

            // Draws a new random target in the configured range, for example between 200 and 1000
            // with the defaults; the counter restarts at zero.
            this._targetTime = UnityEngine.Random.Range(this._rateMinTime, this._rateMaxTime);
            this._currentTime = 0;

            this._waitForPopup = false;
        }

        private void Update()
        {
            if (!this.jUIManager.IsAllPanelsClosed ||
                !this.jGameManager.IsApplicationLoaded ||
                this._loader.Visible ||
                this._waitForPopup ||
                this._isAlreadyRated)
                return;
            
            if (this.PlayerProfile.CurrentLevelData.CurrentLevel < this.BuildSettings.RageUsStartLevel)
                return;

            this._currentTime += TimeOptimizator.DeltaTime;
            if (this._currentTime >= this._targetTime)
            {
                // Blocks Update from showing the prompt again until the callback runs.
                this._waitForPopup = true;

                PopupManager.Show(new RateUsPopupSettings(), (result) =>
                {
                    if (result == PopupResult.Ok)
                    {
                        this._isAlreadyRated = true;
                        PlayerPrefs.SetInt("is_show_rate_popup", 1);

                        Application.OpenURL("market://details?id=com.example.cityapp");
                        // Disabling the object stops further Update calls.
                        this.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Picks up a ticked Later toggle saved by RateUsPopupView; if the flag is
                        // unset, a new random wait starts.
                        this._isAlreadyRated = PlayerPrefs.GetInt("is_show_rate_popup") != 0;
                        this.StartTiming();
                    }
                    this._waitForPopup = false;
                });
            }
        }
    }
}
