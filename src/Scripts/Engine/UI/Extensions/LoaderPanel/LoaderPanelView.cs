/*
 * Shows the loading screen behind a cloud animation and reports its phases through signals. Show
 * plays the clouds forward, and only when that animation stops does it reveal the background, logo
 * and preloader holder and dispatch the cloud-shown signal. Hide hides those elements at once,
 * plays the clouds in reverse and deactivates the panel only after the reverse run ends. Each
 * EffectStopped handler removes itself, so it reacts only to the animation it was added for.
 */
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.UI.Widgets.SpecialObject;
using Assets.LanraRa.UI.Core.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.LoaderPanel
{
    public class LoaderPanelView : UIPanelView
    {
        public HorizontalProgressBar FillImage;
        public TextMeshProUGUI Percent;
        public TextMeshProUGUI TipsText;

        public GameObject PreloaderHolder;
        public PreloaderCloudAnimation CloudAnimation;
        public Image LogoImage;

        public GameObject LoadingLabel;
        public GameObject DownloadingLabel;
        public TextMeshProUGUI DownloadingText;
        public Image BackgroundImage;

        /// <summary>
        /// The mediator divides progress by these step counts. DefaultHintsCount bounds the random
        /// tip keys, and HintTimeout is the number of seconds between tips.
        /// </summary>
        public int LoadGameSteps = 13;
        public int LoadSectorSteps = 3;
        public int DefaultHintsCount = 20;
        public int HintTimeout = 8;

        [Inject] public SignalPreloaderCloudShowEnded jSignalPreloaderCloudShowEnded { get; set; }
        [Inject] public SignalPreloaderCloudHideStarted jSignalPreloaderCloudHideStarted { get; set; }
        [Inject] public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }

        public bool IsReloadApplication { get; set; }

        private float _currentPercent;

        public override void Show()
        {
            _currentPercent = 0f;
            CloudAnimation.EffectStopped.AddListener(BeginCloudAnimationEnded);
            // On a first load, the content starts hidden and the clouds go to the back of the
            // sibling order. On a reload, the clouds move to the front so they draw over the
            // content already shown.
            if (!IsReloadApplication)
            {
                BackgroundImage.gameObject.SetActive(false);
                LogoImage.gameObject.SetActive(false);
                PreloaderHolder.SetActive(false);
                CloudAnimation.gameObject.transform.SetAsFirstSibling();
            }
            else
            {
                CloudAnimation.gameObject.transform.SetAsLastSibling();
            }

            base.Show();
            CloudAnimation.Play();
        }

        public override void Hide()
        {
            BackgroundImage.gameObject.SetActive(false);
            LogoImage.gameObject.SetActive(false);
            PreloaderHolder.SetActive(false);
            CloudAnimation.EffectStopped.AddListener(CloudAnimationEnded);
            CloudAnimation.PlayReverse();
            jSignalPreloaderCloudHideStarted.Dispatch();
        }

        private void BeginCloudAnimationEnded(ISpecialEffect specialEffect)
        {
            CloudAnimation.EffectStopped.RemoveListener(BeginCloudAnimationEnded);

            BackgroundImage.gameObject.SetActive(true);
            LogoImage.gameObject.SetActive(true);
            PreloaderHolder.SetActive(true);

            jSignalPreloaderCloudShowEnded.Dispatch();
        }

        private void CloudAnimationEnded(ISpecialEffect specialEffect)
        {
            CloudAnimation.EffectStopped.RemoveListener(CloudAnimationEnded);
            jSignalPreloaderCloudHideEnded.Dispatch();
            base.Hide();
        }

        public void UpdateProgressbar(float percent)
        {
            // Values outside 0 to 1 are clamped, so callers may overshoot. The label truncates, so
            // 0.999 shows 99%.
            _currentPercent = Mathf.Clamp(percent, 0, 1);
            FillProgress();
        }

        private void FillProgress()
        {
            FillImage.FillAmount = _currentPercent;
            Percent.text = ((int) (_currentPercent * 100)) + "%";
        }

        public void SetTipsText(string newTip)
        {
            TipsText.text = newTip;
        }

        public void SetActiveDownloadingLabel(bool activeSelf)
        {
            DownloadingLabel.SetActive(activeSelf);
        }

        public void SetDownloadingAssetsCounter(int current, int total)
        {
            DownloadingText.text = $"{ current }/{ total }";
        }
    }
}
