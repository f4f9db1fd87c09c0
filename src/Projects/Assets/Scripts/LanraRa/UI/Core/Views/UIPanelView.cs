using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.UIAnimations;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LanraRa.UI.Core.Views
{
    /// <summary>
    /// Base view of the UI panels and popups. <see cref="Show"/> activates the panel, announces it
    /// (<see cref="SignalOnEnabledPanel"/>: the UI manager lists it as visible, moves it to the visible container
    /// and puts the fade under it) and plays the show effect; when that ends the panel is shown
    /// (<see cref="ShowEffectEnded"/>: <see cref="OnShown"/> and <see cref="SignalOnShownPanel"/>).
    /// <see cref="Hide"/> plays the hide effect (or the show effect backwards); when that ends the panel is
    /// deactivated and announced hidden (<see cref="HideEffectEnded"/>: <see cref="SignalOnHidePanel"/> and
    /// <see cref="OnHide"/>). A panel without effects shows and hides at once.
    /// </summary>
    public class UIPanelView : View
    {
        [SerializeField] private PanelType _panelType = PanelType.TopLevel;

        /// <summary>Order among the visible panels: a panel of greater depth lies above.</summary>
        [SerializeField] private int _depth;

        /// <summary>Closed by a tap on the fade around it (and by the back button).</summary>
        [SerializeField] private bool _isAutoClosing;

        /// <summary>Shown over a fade of the screen behind it.</summary>
        [SerializeField] private bool _isAutoFading;

        /// <summary>The effect (an <see cref="ISpecialEffect"/> component) played when the panel shows.</summary>
        [SerializeField] private Component _showEffect;

        /// <summary>The effect played when the panel hides; without one the show effect plays backwards.</summary>
        [SerializeField] private Component _hideEffect;

        /// <summary>The buttons and toggles that <see cref="SetButtonsAndTogglesEnabled"/> switches; when none are
        /// assigned it switches all those of the panel.</summary>
        [SerializeField] protected List<Selectable> _buttonsToEnableDisable = new List<Selectable>();

        private readonly Signal<UIPanelView> _onShown = new Signal<UIPanelView>();
        private readonly Signal<UIPanelView> _onHide = new Signal<UIPanelView>();

        private CacheMonobehavior _cacheMonobehavior;
        private ISpecialEffect _playingEffect;
        private Action<ISpecialEffect> _playingEffectEnded;
        private bool _isShowing;
        private bool _isHiding;

        [Inject] public SignalOnEnabledPanel jSignalOnEnabledPanel { get; set; }
        [Inject] public SignalOnShownPanel jSignalOnShownPanel { get; set; }
        [Inject] public SignalOnHidePanel jSignalOnHidePanel { get; set; }

        public PanelType PanelType
        {
            get { return _panelType; }
        }

        public int Depth
        {
            get { return _depth; }
        }

        public bool IsAutoClosing
        {
            get { return _isAutoClosing; }
        }

        public bool IsAutoFading
        {
            get { return _isAutoFading; }
        }

        /// <summary>True from <see cref="Show"/> until the panel has hidden.</summary>
        public bool Visible { get; protected set; }

        /// <summary>Dispatched with the panel when it has shown (its show effect ended).</summary>
        public Signal<UIPanelView> OnShown
        {
            get { return _onShown; }
        }

        /// <summary>Dispatched with the panel when it has hidden (its hide effect ended).</summary>
        public Signal<UIPanelView> OnHide
        {
            get { return _onHide; }
        }

        public CacheMonobehavior CacheMonobehavior
        {
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        public GameObject CachedGameObject
        {
            get { return CacheMonobehavior.CachedGameObject; }
        }

        protected override void Awake()
        {
            base.Awake();
            Visible = CachedGameObject.activeSelf;
        }

        /// <summary>Fills the panel before it shows (the UI manager passes the parameter of ShowPanel).</summary>
        public virtual void Initialize(object parameters)
        {
        }

        public virtual void Show()
        {
            if (Visible && !_isHiding && CachedGameObject.activeSelf)
            {
                if (!_isShowing)
                {
                    _onShown.Dispatch(this);
                }
                return;
            }

            StopPlayingEffect();
            _isHiding = false;
            _isShowing = true;
            Visible = true;
            CachedGameObject.SetActive(true);

            if (jSignalOnEnabledPanel != null)
            {
                jSignalOnEnabledPanel.Dispatch(this);
            }

            PlayEffect(_showEffect as ISpecialEffect, false, OnShowEffectEnded);
        }

        public virtual void Hide()
        {
            if (!Visible || _isHiding)
            {
                return;
            }

            StopPlayingEffect();
            _isShowing = false;
            _isHiding = true;

            var hideEffect = _hideEffect as ISpecialEffect;
            if (hideEffect != null)
            {
                PlayEffect(hideEffect, false, OnHideEffectEnded);
            }
            else
            {
                PlayEffect(_showEffect as ISpecialEffect, true, OnHideEffectEnded);
            }
        }

        /// <summary>The panel has shown: tells its listeners and the game.</summary>
        protected virtual void ShowEffectEnded(ISpecialEffect specialEffect)
        {
            _onShown.Dispatch(this);
            if (jSignalOnShownPanel != null)
            {
                jSignalOnShownPanel.Dispatch(this);
            }
        }

        /// <summary>The panel has hidden: deactivates it and tells the game and its listeners.</summary>
        protected virtual void HideEffectEnded(ISpecialEffect specialEffect)
        {
            Visible = false;
            CachedGameObject.SetActive(false);
            if (jSignalOnHidePanel != null)
            {
                jSignalOnHidePanel.Dispatch(this);
            }
            _onHide.Dispatch(this);
        }

        /// <summary>Makes the buttons and toggles of the panel interactable or not (e.g. while the tutorial leads).</summary>
        public virtual void SetButtonsAndTogglesEnabled(bool enabled)
        {
            if (_buttonsToEnableDisable != null && _buttonsToEnableDisable.Count > 0)
            {
                foreach (var selectable in _buttonsToEnableDisable)
                {
                    if (selectable != null)
                    {
                        selectable.interactable = enabled;
                    }
                }
                return;
            }

            foreach (var button in GetComponentsInChildren<Button>(true))
            {
                button.interactable = enabled;
            }
            foreach (var toggle in GetComponentsInChildren<Toggle>(true))
            {
                toggle.interactable = enabled;
            }
        }

        private void OnShowEffectEnded(ISpecialEffect specialEffect)
        {
            _isShowing = false;
            ShowEffectEnded(specialEffect);
        }

        private void OnHideEffectEnded(ISpecialEffect specialEffect)
        {
            _isHiding = false;
            HideEffectEnded(specialEffect);
        }

        private void PlayEffect(ISpecialEffect effect, bool reverse, Action<ISpecialEffect> onEnded)
        {
            if (effect == null)
            {
                onEnded(null);
                return;
            }

            _playingEffect = effect;
            _playingEffectEnded = onEnded;
            effect.EffectStopped.AddListener(OnPlayingEffectStopped);
            if (reverse)
            {
                effect.PlayReverse();
            }
            else
            {
                effect.Play();
            }
        }

        private void OnPlayingEffectStopped(ISpecialEffect effect)
        {
            if (effect != _playingEffect)
            {
                return;
            }

            effect.EffectStopped.RemoveListener(OnPlayingEffectStopped);
            var onEnded = _playingEffectEnded;
            _playingEffect = null;
            _playingEffectEnded = null;
            onEnded(effect);
        }

        /// <summary>Stops the effect in play (a show interrupted by a hide, or the reverse) without its end handler.</summary>
        private void StopPlayingEffect()
        {
            if (_playingEffect == null)
            {
                return;
            }

            var effect = _playingEffect;
            effect.EffectStopped.RemoveListener(OnPlayingEffectStopped);
            _playingEffect = null;
            _playingEffectEnded = null;
            effect.Stop();
        }
    }
}
