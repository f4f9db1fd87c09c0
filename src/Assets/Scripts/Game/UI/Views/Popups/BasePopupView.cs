/*
 * Base popup that reports a PopupResult to a callback after its hide effect ends. Show(callback)
 * stores the callback and defaults the result to Cancel, so closing without Ok reports Cancel. The
 * parameterless Show drops any stored callback. The Ok and cancel handlers set the result and call
 * Hide, and HideEffectEnded then invokes the callback if one is set.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.Engine.UI.UIAnimations;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    public abstract class BasePopupView : UIPanelView
    {
        protected Action<PopupResult> CurrentPopupCallback;
        protected PopupResult CurrentPopupResult;
        public virtual void Initialize(IPopupSettings settings){}

        public override void Show()
        {
            CurrentPopupCallback = null;

            base.Show();
        }

        public virtual void Show(Action<PopupResult> callback)
        {
            CurrentPopupResult = PopupResult.Cancel;
            CurrentPopupCallback = callback;
            base.Show();
        }

        protected void OnCancelButtonClick()
        {
            CurrentPopupResult = PopupResult.Cancel;
            Hide();
        }

        protected void OnOkButtonClick()
        {
            CurrentPopupResult = PopupResult.Ok;
            Hide();
        }

        protected override void HideEffectEnded(ISpecialEffect specialEffect)
        {
            base.HideEffectEnded(specialEffect);
            if (CurrentPopupCallback != null)
            {
                CurrentPopupCallback(CurrentPopupResult);
            }
        }
    }
}
