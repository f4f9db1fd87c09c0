/*
 * Shows the city's collectable taxes in a tooltip with a collect button, and keeps the label and
 * button state matched to the tax model while the tooltip is visible. Show subscribes to the tax
 * model's collected and coins-updated events, starts the model's coin updates and listens for
 * touches. Hide removes the same set, so Show and Hide are meant to alternate. Collecting goes
 * through the model, whose collected event then refreshes the view and launches the
 * fly-to-currency animation.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    public class HudTooltipPopulation : UiTooltipPanelView
    {
        [SerializeField]
        private TextMeshProUGUI _taxesToCollect;

        [SerializeField]
        private Button _collectButton;

        private Rect _collectButtonRect;

        [Inject]
        public IPlayerProfile jPlayerProfile{ get; set; }

        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

        [Inject]
        public IInputController jInputController { get; set; }

        public sealed override void Show()
        {
            base.Show();

            UpdatedButtonAndCoinsLabel();

            // Cached on each Show in the button's local space, so OnTouch can test touches against
            // it without reading the rect again.
            _collectButtonRect = ((RectTransform)_collectButton.transform).rect;

            jPlayerProfile.UserCity.CityTaxes.TaxesCollected.AddListener (ShowTaxesCollectionAnimation);
            jPlayerProfile.UserCity.CityTaxes.CoinsValueUpdated.AddListener (UpdatedButtonAndCoinsLabel);
            jPlayerProfile.UserCity.CityTaxes.StartUpdateCoinsValue();

            // jSignalOnBeginTouch comes from the base class; OnTouch closes the tooltip on touches
            // that land outside the collect button.
            jSignalOnBeginTouch.AddListener(OnTouch);
        }

        public override void Hide()
        {
            base.Hide();

            jPlayerProfile.UserCity.CityTaxes.TaxesCollected.RemoveListener(ShowTaxesCollectionAnimation);
            jPlayerProfile.UserCity.CityTaxes.CoinsValueUpdated.RemoveListener(UpdatedButtonAndCoinsLabel);
            jPlayerProfile.UserCity.CityTaxes.StopUpdateCoinsValue();

            jSignalOnBeginTouch.RemoveListener(OnTouch);
        }

        public void OnCollectButtonClick()
        {
            // Only asks the model to collect; the label refresh and animation come back through
            // the TaxesCollected listener added in Show.
            jPlayerProfile.UserCity.CityTaxes.CollectTaxes();
        }

        private void OnTouch()
        {
            // Converts the touch into the button's local space, the same space as the cached rect;
            // Rect.Contains checks only x and y.
            Vector3 touchedPositionInButtonLocalSpace = _collectButton.transform.InverseTransformPoint(jInputController.CurrentTouchPosition);
            if (_collectButtonRect.Contains(touchedPositionInButtonLocalSpace))
            {
                return;
            }

            if (Visible)
            {
                Hide();
            }
        }

        private void ShowTaxesCollectionAnimation(int coins)
        {
            UpdatedButtonAndCoinsLabel();
            // The animation starts at the label's transform position after it passes through the
            // main camera's ScreenToWorldPoint, and the collected amount is passed as the text
            // shown with the flying coins.
            jStartUIObjectAnimationSignal.Dispatch
            (
                Camera.main.ScreenToWorldPoint(_taxesToCollect.gameObject.transform.position),
                FlyDestinationType.SoftCoins,
                null,
                coins.ToString()
            );
        }

        private void UpdatedButtonAndCoinsLabel()
        {
            // The button is enabled only while the model reports taxes ready, so it cannot be
            // clicked before then.
            _collectButton.interactable = jPlayerProfile.UserCity.CityTaxes.IsReadyToCollect;
            _taxesToCollect.text = jPlayerProfile.UserCity.CityTaxes.CurrentCoins.ToString();
        }
    }
}
