/*
 * Drives one pooled UI slot that shows a production slot in one of three states: empty, producing
 * or finished. UpdateSlot stores the slot data, view settings and tutorial state, picks the state
 * from the slot, sets the product sprite and runs Update once. Assigning CurrentSlotCondition
 * switches the controls and button interactivity, and resizes the layout when NeedToScale is set.
 * Unity's per-frame Update then refreshes the countdown and skip cost for the first-in-queue or
 * blue-boosted slot, and keeps the boost effect matching the boost colour. Skip and collect clicks
 * go out through signals that carry this view, and the pool hooks reset the view on pop and push.
 */
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UI.Core;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.Crystals.Impl;

using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.signal.impl;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.ProduceSlotView
{
    public class ProduceSlotView : GameObjectPullable
    {
        /// <summary>
        /// When true, every state change also sets the layout element's minimum width and height to
        /// the small or big slot size from the view settings.
        /// </summary>
        public bool NeedToScale;

        private SlotCondition _slotCondition;
        private LayoutElement _cachedLayoutElement;
        /// <summary>
        /// Set by UpdateSlot or Clone. The state setter reads these and the tutorial field, so they
        /// must be assigned before any state is.
        /// </summary>
        private IGlobalMapObjectViewSettings _globalMapObjectViewSettings;
        private IHardTutorial _hardTutorial;

        /// <summary>
        /// Looks up the LayoutElement on first access and reuses the cached component afterwards.
        /// </summary>
        public LayoutElement CachedLayoutElement
        {
            get
            {
                if (_cachedLayoutElement == null)
                {
                    _cachedLayoutElement = GetComponent<LayoutElement>();
                }
                return _cachedLayoutElement;
            }
        }

        public Button ThisButton;

        [SerializeField]
        private GameObject _slotArrow;

        [SerializeField]
        private Image _textureImage;

        [SerializeField]
        private GameObject _timeElement;
        [SerializeField]
        private TextMeshProUGUI _timeText;

        [SerializeField]
        private GameObject _emptySlotControls;
        [SerializeField]
        private GameObject _makingProgressControls;
        [SerializeField]
        private GameObject _productReadyControls;

        [SerializeField]
        private Image _productSlotBG;

        [SerializeField]
        private Button _skipButton;
        public Button SkipButton
        {
            get { return _skipButton;}
        }

        [SerializeField]
        private TextMeshProUGUI _skipCostValue;
        public Button CollectButton;

        [SerializeField]
        private GameObject _boostEffectGreen;
        [SerializeField]
        private GameObject _boostEffectRed;
        [SerializeField]
        private GameObject _boostEffectBlue;

        /// <summary>
        /// Turns remaining seconds into a skip price. It is set by UpdateSlot and read only by
        /// UpdateTimer.
        /// </summary>
        private ISkipIntervalsData _skipIntervalsData;

        /// <summary>
        /// Holds the looping scale tween started by ShowProductPreview, so HideProductPreview can
        /// stop it.
        /// </summary>
        private GoTween _previewSlotTween;
        
        /// <summary>
        /// Both signals pass this view, so a listener can tell which slot was clicked.
        /// </summary>
        public Signal<ProduceSlotView> SignalOnSkip = new Signal<ProduceSlotView>();
        public Signal<ProduceSlotView> SignalOnCollect = new Signal<ProduceSlotView>();
        public Signal CollectItemSignal = new Signal();

        public void Awake()
        {
            // Appends the instance hash code to the GameObject name, which gives pooled copies
            // distinct names.
            name += GetHashCode();
        }


        public SlotCondition CurrentSlotCondition
        {
            get
            {
                return _slotCondition;
            }
            // The setter stores the state first and then sets every control to match it, so
            // assigning the same state again refreshes the visuals.
            set
            {
                _slotCondition = value;
                switch (_slotCondition)
                {
                    // An empty slot hides the product, timer, skip, collect and boost visuals,
                    // disables the main button and shrinks to the small size.
                    case SlotCondition.Standby:
                        _textureImage.gameObject.SetActive(false);
                        _emptySlotControls.gameObject.SetActive(true);
                        _makingProgressControls.gameObject.SetActive(false);
                        _productReadyControls.SetActive(false);
                        _skipButton.gameObject.SetActive(false);
                        _boostEffectBlue.SetActive(false);
                        _boostEffectGreen.SetActive(false);
                        _boostEffectRed.SetActive(false);
                        _timeElement.SetActive(false);
                        CollectButton.gameObject.SetActive(false);
                        
                        ThisButton.interactable = false;
                        
                        if (NeedToScale)
                        {
                            CachedLayoutElement.minWidth = _globalMapObjectViewSettings.SlotSizeSmall;
                            CachedLayoutElement.minHeight = _globalMapObjectViewSettings.SlotSizeSmall;
                        }
                       
                        break;
                    case SlotCondition.MakingProduct:
                        // Without a producing item the setter stops here. The stored state becomes
                        // MakingProduct, but the controls stay as they were.
                        if (ProduceSlot.ItemDataIsProducing == null)
                        {
                            break;
                        }

                        // Only the slot at the front of the queue, or a blue-boosted one, gets the
                        // big layout. For example, a second slot with a green boost shows no timer
                        // or skip button and stays small, yet its background is still enabled
                        // because the slot is boosted.
                        var needToBigPosition = IsBlueBoost || IsFirstInSlotQueue;
                        _textureImage.gameObject.SetActive(true);
                        _emptySlotControls.gameObject.SetActive(false);
                        _makingProgressControls.gameObject.SetActive(true);
                        _productReadyControls.SetActive(false);
						// The skip button stays hidden until the hard tutorial is completed, even
						// in the big position.
						_skipButton.gameObject.SetActive(needToBigPosition && _hardTutorial.IsTutorialCompleted);
                        _timeElement.SetActive(needToBigPosition);
						_productSlotBG.enabled = ProduceSlot.IsBoosted ? true :needToBigPosition;
                        CollectButton.gameObject.SetActive(false);

                        ThisButton.interactable = true;
                        
                        if(NeedToScale)
                        {
                            if (needToBigPosition)
                            {
                                CachedLayoutElement.minWidth = _globalMapObjectViewSettings.SlotSizeBig;
                                CachedLayoutElement.minHeight = _globalMapObjectViewSettings.SlotSizeBig;
                            }
                            else
                            {
                                CachedLayoutElement.minWidth = _globalMapObjectViewSettings.SlotSizeSmall;
                                CachedLayoutElement.minHeight = _globalMapObjectViewSettings.SlotSizeSmall;
                            }
                        }

                       
                        break;
                    case SlotCondition.Finished:
                        _textureImage.gameObject.SetActive(true);
                        _emptySlotControls.SetActive(false);
                        _makingProgressControls.SetActive(false);
                        _productReadyControls.SetActive(true);
                        _skipButton.gameObject.SetActive(false);
                        _timeElement.SetActive(false);
                        // Collect is offered only after the tutorial. The main button is still
                        // made interactable, and both buttons are re-enabled here after
                        // CollectButtonClick disabled them.
                        CollectButton.gameObject.SetActive(_hardTutorial.IsTutorialCompleted);
						ThisButton.interactable = CollectButton.interactable = true;
                        _boostEffectBlue.SetActive(false);
                        _boostEffectGreen.SetActive(false);
                        _boostEffectRed.SetActive(false);
                        if (NeedToScale)
                        {
                            CachedLayoutElement.minWidth = _globalMapObjectViewSettings.SlotSizeBig;
                            CachedLayoutElement.minHeight = _globalMapObjectViewSettings.SlotSizeBig;
                        }
                        break;
                    default:
						// Any value outside the three handled states throws.
						throw new ArgumentOutOfRangeException();
                }

            }
        }

        /// <summary>
        /// Set from outside and reset to false by Cleanup. It is read by the state setter and by
        /// Update.
        /// </summary>
        public bool IsFirstInSlotQueue { get; set; }

        private bool IsBlueBoost
        {
			// A view with no slot counts as not blue-boosted.
			get { return ProduceSlot != null && ProduceSlot.BoostColor == ECrystallColor.CRYSTAL_BLUE; }
        }

        public IProduceSlot ProduceSlot { get; protected set; }

        /// <summary>
        /// Stores all dependencies before assigning the state, because the setter reads the
        /// settings, the tutorial and ProduceSlot.
        /// </summary>
        public void UpdateSlot(IProduceSlot produceSlot, IProductTextureContainer productTextureContainer,
            ISkipIntervalsData data, bool isNeedToScaleActiveSlots,
            IGlobalMapObjectViewSettings globalMapObjectViewSettings, IHardTutorial hardTutorial)
        {
            NeedToScale = isNeedToScaleActiveSlots;
            _globalMapObjectViewSettings = globalMapObjectViewSettings;
            _hardTutorial = hardTutorial;

            ProduceSlot = produceSlot;

            _skipIntervalsData = data;



            // A slot with no item being produced is shown as empty, and its texture is left
            // untouched.
            if (produceSlot.ItemDataIsProducing == null)
            {
                CurrentSlotCondition = SlotCondition.Standby;
                
            }
            else
            {
                // The state is set before the texture, so the product image is already active when
                // its sprite is swapped.
                CurrentSlotCondition = produceSlot.IsFinishedProduce ? SlotCondition.Finished : SlotCondition.MakingProduct;
                UpdateTexture(productTextureContainer);
            }

            // Calling Update directly refreshes the timer and boost effects now instead of on the
            // next frame.
            Update();
        }

        private void UpdateTexture(IProductTextureContainer productTextureContainer)
        {
            // If no sprite comes back for the outgoing products, the previous sprite stays.
            Sprite sprite = productTextureContainer.GetProductSprite(ProduceSlot.ItemDataIsProducing.OutcomingProducts);

            if (sprite != null)
            {
                _textureImage.sprite = sprite;
            }
        }

        /// <summary>
        /// Unity calls this every frame. The timer refreshes only for the big-position slot while
        /// it is producing.
        /// </summary>
        private void Update()
        {
            if (IsFirstInSlotQueue || IsBlueBoost)
            {
                if (ProduceSlot != null && CurrentSlotCondition == SlotCondition.MakingProduct)
                {
                    UpdateTimer(ProduceSlot);
                }
            }

            // Empty slots always clear all three boost effects and skip the colour check.
            if (_slotCondition == SlotCondition.Standby)
            {
                if (_boostEffectBlue.activeInHierarchy) _boostEffectBlue.SetActive(false);
                if (_boostEffectGreen.activeInHierarchy) _boostEffectGreen.SetActive(false);
                if(_boostEffectRed.activeInHierarchy) _boostEffectRed.SetActive(false);
                return;
            }

            // Each colour turns on its own effect and turns off the other two. The
            // activeInHierarchy checks avoid calling SetActive when nothing would change. Any
            // other BoostColor leaves the effects as they are.
            if (ProduceSlot != null)
                switch (ProduceSlot.BoostColor)
                {
                    case ECrystallColor.CRYSTAL_RED:
                        if (_boostEffectBlue.activeInHierarchy) _boostEffectBlue.SetActive(false);
                        if (_boostEffectGreen.activeInHierarchy) _boostEffectGreen.SetActive(false);
                        if (!_boostEffectRed.activeInHierarchy) _boostEffectRed.SetActive(true);
                        break;
                    case ECrystallColor.CRYSTAL_GREEN:
                        if (_boostEffectBlue.activeInHierarchy) _boostEffectBlue.SetActive(false);
                        if (!_boostEffectGreen.activeInHierarchy) _boostEffectGreen.SetActive(true);
                        if (_boostEffectRed.activeInHierarchy) _boostEffectRed.SetActive(false);
                        break;
                    case ECrystallColor.CRYSTAL_BLUE:
                        if (!_boostEffectBlue.activeInHierarchy) _boostEffectBlue.SetActive(true);
                        if (_boostEffectGreen.activeInHierarchy) _boostEffectGreen.SetActive(false);
                        if (_boostEffectRed.activeInHierarchy) _boostEffectRed.SetActive(false);
                        break;
                }
        }

        /// <summary>
        /// Writes the remaining time as minutes and seconds, plus the skip price for that time.
        /// </summary>
        private void UpdateTimer(IProduceSlot produceSlot)
        {
			_timeText.text = UiUtilities.GetFormattedTimeFromSeconds_M_S(produceSlot.CurrentProducingTime);

			// The time is truncated before lookup, so 12.7 seconds is priced as 12.
			int currency = _skipIntervalsData.GetCurrencyForTime((int) produceSlot.CurrentProducingTime);
			currency = _hardTutorial.IsTutorialCompleted ? currency : 0;
			// A price of zero, which is forced while the tutorial is unfinished, is shown as the
			// localized FREE_LABEL text instead of a number.
			_skipCostValue.text = currency != 0 ? currency.ToString() : Singleton<LocalizationMLS>.Instance.GetText("FREE_LABEL", false);
        }

        #region Actions
        
        /// <summary>
        /// Shows a half-transparent, pulsing copy of a product in the slot and hides the slot
        /// arrow.
        /// </summary>
        public void ShowProductPreview(Sprite productTexture)
        {
            _textureImage.sprite = productTexture;
            _textureImage.color = new Color(1, 1, 1, 0.5f);
            _textureImage.gameObject.SetActive(true);
            _slotArrow.SetActive(false);

            // Scales the image up by 0.28 on each axis over 0.7 seconds and back, repeating
            // without end (-1 iterations, ping-pong). From scale 1 it swings between 1 and 1.28.
            _previewSlotTween = Go.to(_textureImage.transform, 0.7f, 
                new GoTweenConfig().scale(new Vector2(_textureImage.transform.localScale.x + 0.28f, _textureImage.transform.localScale.y + 0.28f), false).setEaseType(GoEaseType.CubicInOut).setIterations(-1, GoLoopType.PingPong)); 
        }

        /// <summary>
        /// Undoes ShowProductPreview: clears the sprite, restores full opacity, stops the tween,
        /// hides the image and shows the arrow again.
        /// </summary>
        public void HideProductPreview()
        {
            _textureImage.sprite = null;
            _textureImage.color = Color.white;

            // The check covers a hide without an earlier preview.
            if (_previewSlotTween != null)
            {
                _previewSlotTween.restart(true);
                _previewSlotTween.destroy();
            }

            _textureImage.gameObject.SetActive(false);
            _slotArrow.SetActive(true);
        }

        public void SkipButtonClick()
        {
            SignalOnSkip.Dispatch(this);
        }

        public void CollectButtonClick()
        {
            // Only a finished slot dispatches. Disabling both buttons first means further clicks
            // cannot dispatch again until the Finished state is applied again.
            if (CurrentSlotCondition == SlotCondition.Finished)
            {
                CollectButton.interactable = ThisButton.interactable = false;
                SignalOnCollect.Dispatch(this);
            }
        }

        #endregion

        #region IPullable

        /// <summary>
        /// The view is reset both when taken from the pool and when returned, so it never carries
        /// another slot's state.
        /// </summary>
        public override void OnPop()
        {
            Cleanup();
            base.OnPop();
        }

        public override void OnPush()
        {
            Cleanup();
            base.OnPush();
        }

        private void Cleanup()
        {
            IsFirstInSlotQueue = false;
            // Returning to Standby hides all controls and resets the size before the slot
            // reference is dropped.
            CurrentSlotCondition = SlotCondition.Standby;
            ProduceSlot = null;
            _textureImage.sprite = null;

            // Replacing SignalOnSkip drops every skip listener added by the previous user of the
            // pooled view.
            SignalOnSkip  = new Signal<ProduceSlotView>();
        }

        public override object Clone()
        {
            // Instantiate copies the serialized setup. The fields that are not serialized are
            // copied by hand below.
            var produceSlotView = Instantiate(this);
            produceSlotView.IsFirstInSlotQueue = IsFirstInSlotQueue;
            produceSlotView._hardTutorial = _hardTutorial;
            produceSlotView._globalMapObjectViewSettings = _globalMapObjectViewSettings;
            produceSlotView.ProduceSlot = ProduceSlot;
            // The state is assigned after ProduceSlot, the settings and the tutorial are copied,
            // because the setter reads them.
            produceSlotView.CurrentSlotCondition = CurrentSlotCondition;
            produceSlotView._textureImage.sprite = _textureImage.sprite;
            return produceSlotView;
        }

        #endregion
    }
}
