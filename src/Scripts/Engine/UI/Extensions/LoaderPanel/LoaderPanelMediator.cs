/*
 * Runs the loading screen's progress bar, tips and downloaded-asset counter from preloader
 * signals. ShowPanel picks a step count and shows the view. Once the clouds have finished showing,
 * the IncreaseProgress coroutine eases the bar toward a target that StepLoader raises by one step
 * per step signal. After that it waits for both the game-launch and map-loaded signals before
 * HideLoadPanel hides the view, resets progress and dispatches the hide signal. Any popup other
 * than the exit popup shown during loading sets _isInternetFail, which stops the bar and keeps the
 * panel up.
 */
using System.Collections;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using UnityEngine;

namespace AllaVex.Engine.UI.Extensions.LoaderPanel
{
    public class LoaderPanelMediator : UIPanelMediator
    {
        private int _totalSteps;
        private int _currentStep;
        private float _currentPercent;
        private float _lastPercent;
        private int _downloadingAssetsTotal;
        private int _downloadingAssetsCurrent;
        private bool _isAutoHideDownloadintLabel;
        private ITimer _tipsTimer;
        /// <summary>
        /// _isGameLoaded is never reset here, so after the first launch every preloader request
        /// shows the panel.
        /// </summary>
        private bool _isGameLoaded;
        private bool _isMapLoaded;
        private bool _isInternetFail;

        [Inject] public HidePreloaderAfterGameLaunchSignal jHidePreloaderAfterGameLaunchSignal { get; set; }
        [Inject] public HidePreloaderSignal jHidePreloaderSignal { get; set; }
        [Inject] public ShowPreloaderSignal jShowPreloaderSignal { get; set; }
        [Inject] public SignalPreloaderCloudShowEnded SignalPreloaderCloudShowEnded { get; set; }
        [Inject] public LoaderPanelView jView { get; set; }
        [Inject] public StepPreloaderSignal jStepPreloaderSignal { get; set; }
        [Inject] public ITimerManager jTimerManager { get; set; }
        [Inject] public SignalPreloaderRegisterDownloadingAssets jSignalPreloaderRegisterDownloadingAssets { get; set; }
        [Inject] public SignalUpdatePreloaderLoadedAsset jSignalUpdatePreloaderLoadedAsset { get; set; }
        [Inject] public SignalOnFinishLoadCityMapSequence jSignalOnFinishLoadCityMapSequence { get; set; }
        [Inject] public SignalOnShownPanel jSignalOnShownPanel { get; set; }
        [Inject] public SignalReloadApplication jSignalReloadApplication { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            Singleton<LocalizationMLS>.Instance.OnInited += ShowNextTip;
            SignalPreloaderCloudShowEnded.AddListener(() =>
            {
                if (!_isInternetFail)
                {
                    StartCoroutine(IncreaseProgress());
                }
            });

            // The first showing is a LoadGame panel scheduled a hundredth of a second after
            // registration.
            jTimerManager.SetTimeout(0.01f,
                () => { ShowPanel(LoaderPanelType.LoadGame); }, true);
            jShowPreloaderSignal.AddListener(OnShowPreloader);
            jHidePreloaderAfterGameLaunchSignal.AddListener(() => _isGameLoaded = true);
            jSignalPreloaderRegisterDownloadingAssets.AddListener(OnRegisetDonwloadingAssets);
            jSignalUpdatePreloaderLoadedAsset.AddListener(OnUpdateDownloadingAssets);
            jStepPreloaderSignal.AddListener(StepLoader);
            jSignalOnFinishLoadCityMapSequence.AddListener((LoadCityMapCommandData data) => { _isMapLoaded = true; });
        }

        private void ShowPopupCallback(UIPanelView panel)
        {
            if (panel is BasePopupView && !(panel is GameExitPopupView))
            {
                StopCoroutine(IncreaseProgress());
                _isInternetFail = true;
            }
        }

        public override void OnRemove()
        {
            jShowPreloaderSignal.RemoveListener(OnShowPreloader);
        }

        private void OnShowPreloader(LoaderPanelType type)
        {
            // Before launch, a non-reload request does not show the panel again. Dispatching the
            // cloud-shown signal directly starts IncreaseProgress through the listener above.
            if (_isGameLoaded || type == LoaderPanelType.ReloadGame)
            {
                ShowPanel(type);
            } 
            else
            {
                SignalPreloaderCloudShowEnded.Dispatch();
            }
        }

        /// <summary>
        /// Counts finished assets only while the downloading label is visible. With a total of 3,
        /// the first two calls show 1/3 and 2/3. The third reaches the total, so it hides the label
        /// if auto-hide was requested and counts as one loader step.
        /// </summary>
        private void OnUpdateDownloadingAssets()
        {
            if (jView.DownloadingLabel.activeSelf)
            {
                _downloadingAssetsCurrent++;
                if (_downloadingAssetsCurrent < _downloadingAssetsTotal)
                {
                    jView.SetDownloadingAssetsCounter(_downloadingAssetsCurrent, _downloadingAssetsTotal);
                }
                else
                {
                    if (_isAutoHideDownloadintLabel)
                    {
                        jView.SetActiveDownloadingLabel(false);
                    }
                    jStepPreloaderSignal.Dispatch("Finish load bandles");
                }
            }
        }

        /// <summary>
        /// Zero or negative counts are ignored. A batch registered while the label is hidden starts
        /// from 0; one registered while it is visible is added to the total, so 5 then 3 gives x/8
        /// without resetting the current count.
        /// </summary>
        private void OnRegisetDonwloadingAssets(int assetsCount, bool isAutoHideDownloadintLabel)
        {
            if (assetsCount > 0)
            {
                _isAutoHideDownloadintLabel = isAutoHideDownloadintLabel;
                if (!jView.DownloadingLabel.activeSelf)
                {
                    _downloadingAssetsTotal = assetsCount;
                    _downloadingAssetsCurrent = 0;
                    jView.SetActiveDownloadingLabel(true);
                }
                else
                {
                    _downloadingAssetsTotal += assetsCount;
                }
                jView.SetDownloadingAssetsCounter(_downloadingAssetsCurrent, _downloadingAssetsTotal);
            }
        }

        private void ShowPanel(LoaderPanelType panelType)
        {
            jSignalOnShownPanel.AddListener(ShowPopupCallback);

            _totalSteps = GetPreloaderSteps(panelType);
            jView.IsReloadApplication = panelType == LoaderPanelType.ReloadGame;
            jView.Show();
            jView.UpdateProgressbar(0f);
        }

        private void HideLoadPanel()
        {
            jSignalOnShownPanel.RemoveListener(ShowPopupCallback);

            jView.Hide();
            ResetProgress();
            jHidePreloaderSignal.Dispatch();
        }

        /// <summary>
        /// Leaves the download counters and _isGameLoaded as they are. Cancelling the tip timer
        /// stops tip rotation until ShowNextTip is called again.
        /// </summary>
        private void ResetProgress()
        {
            _isInternetFail = false;
            _currentStep = 0;
            _lastPercent = _currentPercent = 0f;
            if (_tipsTimer != null)
            {
                _tipsTimer.CancelTimeout();
                _tipsTimer = null;
            }
            _isMapLoaded = false;
        }

        private int GetPreloaderSteps(LoaderPanelType panelType)
        {
            switch (panelType)
            {
                case LoaderPanelType.LoadGame:
                    return jView.LoadGameSteps;
                case LoaderPanelType.ReloadGame:
                    return jView.LoadGameSteps;
                case LoaderPanelType.LoadSector:
                    return jView.LoadSectorSteps;
                default:
                    throw new System.Exception("Unknown preloader type");
            }
        }

        private void StepLoader(string stepName)
        {
            // Steps after the map has loaded are ignored, since the bar then fills at a fixed
            // rate.
            if (_isMapLoaded)
            {
                return;
            }

            _currentStep++;
            // For example, 4 steps of 13 give about 0.31; Clamp01 holds the target at 1 if more
            // steps arrive than expected.
            _lastPercent = Mathf.Clamp01((float)_currentStep / (float)_totalSteps);
        }

        /// <summary>
        /// Each pass moves the bar by one of three rules. After map load it gains 0.01 per frame.
        /// While assets download it creeps by 0.0005 times the frame delta. Otherwise it climbs
        /// 0.01 per frame up to the step target, then waits there for current minus target seconds,
        /// about zero, until the next step raises the target.
        /// </summary>
        private IEnumerator IncreaseProgress()
        {
            while (_currentPercent < 1f)
            {
                if (_isInternetFail)
                {
                    break;
                }
                // Before the first step the target is 0, so one frame is skipped, but the branches
                // below still run in the same pass.
                if (_lastPercent.Equals(0))
                {
                    yield return null;
                }

                if (_isMapLoaded)
                {
                    yield return null;
                    _currentPercent += 0.01f;
                    jView.UpdateProgressbar(_currentPercent);
                }
                else if (jView.DownloadingLabel.activeSelf)
                {
                    _currentPercent += 0.0005f * TimeOptimizator.DeltaTime;
                    jView.UpdateProgressbar(_currentPercent);
                    yield return null;
                }
                else
                {
                    if(_currentPercent >= _lastPercent) 
                    {
                        float wait = _currentPercent - _lastPercent;
                        yield return new WaitForSeconds(wait);
                    }
                    else
                    {
                        _currentPercent += 0.01f;
                    }
                    if (_currentPercent > 1f)
                    {
                        _currentPercent = 1f;
                    }
                    jView.UpdateProgressbar(_currentPercent);
                    yield return null;
                }
            }

            // Reaching 100% is not enough on its own. The panel stays until both the launch and
            // map-loaded signals arrive, and is not hidden after a popup interrupted loading.
            while (!_isMapLoaded || !_isGameLoaded)
            {
                yield return null;
            }
            if (!_isInternetFail)
            {
                HideLoadPanel();
            }
        }

        private void ShowNextTip()
        {
            // The timer is stored so that ResetProgress can cancel the rotation.
            _tipsTimer = jTimerManager.SetTimeout(jView.HintTimeout, ShowNextTip, true);
            SetTip();
        }

        private void SetTip()
        {
            // Unity's integer Random.Range excludes the maximum, so 20 hints give keys
            // LOADER_HINT_DEFAULT_1 through LOADER_HINT_DEFAULT_19.
            int num = Random.Range(1, jView.DefaultHintsCount);
            jView.SetTipsText(Singleton<LocalizationMLS>.Instance
                .GetText($"LOADER_HINT_DEFAULT_{ num }", false));
        }
    }
}
