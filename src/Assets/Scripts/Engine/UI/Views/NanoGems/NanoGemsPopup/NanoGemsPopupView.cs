/*
 * Animates a NanoGems counter from the profile balance up to that balance plus a granted amount,
 * then hides and credits the grant. Initialize receives the amount, and Show sets the start and
 * target values. The end of the show effect starts FillProgress, which hides the popup when it
 * finishes, and the end of the hide effect adds the gems to the profile. When application init
 * finishes, all values are reset to the profile balance, so nothing is left pending.
 */
using System.Collections;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup
{
    public class NanoGemsPopupView : UIPanelView
    {
        /// <summary>
        /// Kept as a float so the interpolation moves smoothly; the text and the progress bar use
        /// its truncated int value.
        /// </summary>
        private float _gemsCountToShow;
        private int GemsCountToShowInt { get { return (int)(_gemsCountToShow); } }
        private float _gemsStartingShowCount;
        private int _gemsRealCount;
        private int _newGemsCount;
        private float _lerpTime;
        [SerializeField] private TextMeshProUGUI _nanoGemsCount;
        [SerializeField] private HorizontalProgressBar _nanoGemsProgress;
        [SerializeField] private Image _nanoGemsCrystal;
        [SerializeField] private float _progressAnimationTimeout = 0.2f;

        [Inject]
        public IGiftCardItemsData jGiftCardItemsData { get; set; }
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }
        [Inject]
        public FinishApplicationInitSignal OnFinishApplicationInitSignal { get; set; }
        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }
        public override void Initialize(object parameters)
        {
            // The parameters object must hold a boxed int, the number of gems being granted.
            _newGemsCount = (int)parameters;
        }
        public override void Show()
        {
            base.Show();
            _gemsCountToShow = jPlayerProfile.PlayerResources.NanoGems;
            _gemsStartingShowCount = _gemsCountToShow;
            // The animation target; for example, a balance of 100 and a grant of 50 give 150.
            _gemsRealCount = jPlayerProfile.PlayerResources.NanoGems + _newGemsCount;
            _lerpTime = 0;
        }
        protected override void ShowEffectEnded(ISpecialEffect specialEffect)
        {
            base.ShowEffectEnded(specialEffect);
            StartCoroutine(FillProgress());
        }
        [PostConstruct]
        public void PostConstruct()
        {
            OnFinishApplicationInitSignal.AddListener(() =>
            {
                _gemsRealCount = jPlayerProfile.PlayerResources.NanoGems;
                _gemsCountToShow = jPlayerProfile.PlayerResources.NanoGems;
                _gemsStartingShowCount = jPlayerProfile.PlayerResources.NanoGems;
                UpdatePanel();
            });
        }
        private void UpdatePanel()
        {
            IGiftCardItem isNeed = null;
            foreach (var item in jGiftCardItemsData.GiftCardItems)
            {
                // The next target is the first gift card, in the list's current order, that costs
                // more than the displayed count.
                if (GemsCountToShowInt < item.GemsCount)
                {
                    isNeed = item;
                    break;
                }
            }
            _nanoGemsCount.text = GemsCountToShowInt.ToString();
            if (isNeed != null)
            {
                _nanoGemsCount.text += "/" + isNeed.GemsCount;
            }
            // The fill is the displayed count divided by the target, so 125 of 250 gives 0.5; with
            // no higher target the bar is full.
            _nanoGemsProgress.FillAmount = (isNeed != null)
                ? _gemsCountToShow/isNeed.GemsCount
                : 1f;
        }
        protected override void HideEffectEnded(ISpecialEffect specialEffect)
        {
            base.HideEffectEnded(specialEffect);
            // Only the part of the target not yet in the profile is added, so a balance that was
            // already raised, or reset by the init listener, is not credited twice.
            var added = _gemsRealCount - jPlayerProfile.PlayerResources.NanoGems;
            if (added <= 0)
            {
                return;
            }
            jPlayerProfile.PlayerResources.AddNanoGems(added);
            // Starts a fly animation that shows the added amount, from the crystal icon's position
            // converted from screen to world space.
            jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(_nanoGemsCrystal.transform.position), FlyDestinationType.NanoGems, null, added.ToString());
        }

        private IEnumerator FillProgress()
        {
            // The loop ends once the truncated value reaches the target; Mathf.Lerp clamps t at 1,
            // so the value lands exactly on the target.
            while (GemsCountToShowInt < _gemsRealCount)
            {
                // _lerpTime grows by delta time divided by the timeout and reaches 1 after
                // _progressAnimationTimeout seconds; with 0.2, counting from 100 to 150 shows 125
                // after 0.1 s.
                _lerpTime += TimeOptimizator.DeltaTime/_progressAnimationTimeout;
                _gemsCountToShow = Mathf.Lerp(_gemsStartingShowCount, _gemsRealCount, _lerpTime);
                UpdatePanel();
                yield return null;
            }
            // Holds the final count for one second before hiding.
            yield return new WaitForSeconds(1f);
            Hide();
        }
    }
}
