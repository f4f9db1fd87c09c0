/*
 * City hall view that ties the city's tax state to its attention marker and to coin rewards. It
 * listens for taxes becoming ready, taxes collected, a tap on the tax attention marker and
 * tutorial step completion, and each of these paths ends in ShowAttentionIfNeeded so the marker
 * follows the current state. Collecting through the attention tap sets a flag, so the next
 * TaxesCollected plays a coin fly animation from the marker. The upgrade attention tap focuses the
 * camera and opens the taxes panel, then presses its upgrade button once the panel is shown.
 */
using Assets.Scripts.Engine.Analytics;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    public class CityHallMapObjectView : AMapBuildingView
    {
        [Inject]
        public StartUIObjectOverlayAnimationSignal jStartUiObjectOverlayAnimationSignal { get; set; }

        [Inject]
        public SignalOnTaxesAttentionTap jSignalOnTaxesAttentionTap { get; set; }

        [Inject]
        public SignalOnTaxesCollection jSignalOnTaxesCollection { get; set; }

        [Inject]
        public SignalOnTutorialStepCompleted jSignalOnTutorialStepCompleted { get; set; }

        /// <summary>
        /// Set when collection starts from the attention tap; TaxesCollected reads it and clears
        /// it.
        /// </summary>
        private bool isCollectedFromAttention;

        public override void OnSettedOnMap(IMapObject model)
        {
            base.OnSettedOnMap(model);
            ShowAttentionIfNeeded();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            jPlayerProfile.UserCity.CityTaxes.TaxesReadyForCollect.AddListener(ShowAttentionIfNeeded);
            jPlayerProfile.UserCity.CityTaxes.TaxesCollected.AddListener(TaxesCollected);
            jSignalOnTaxesAttentionTap.AddListener(OnAttentionClick);
            jSignalOnTutorialStepCompleted.AddListener(OnTutorialStepCompleted);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            jPlayerProfile.UserCity.CityTaxes.TaxesReadyForCollect.RemoveListener(ShowAttentionIfNeeded);
            jPlayerProfile.UserCity.CityTaxes.TaxesCollected.RemoveListener(TaxesCollected);
            jSignalOnTaxesAttentionTap.RemoveListener(OnAttentionClick);
            jSignalOnTutorialStepCompleted.RemoveListener(OnTutorialStepCompleted);
        }
        
        private void OnTutorialStepCompleted(StepType stepType)
        {
            ShowAttentionIfNeeded();
        }

        protected override void OnUpgradeAttentionTap()
        {
            jCamera.FocusOnMapObject(MapObjectModel);
            CityHallTaxesView panel = UIManager.GetPanel<CityHallTaxesView>();
            // Registered before Show and fired only once, so the upgrade click runs after the
            // panel is visible and is not repeated on later openings.
            panel.OnShown.AddOnce((UIPanelView view) =>
            {
                panel.OnUpgradeButtonClick();
            });
            panel.Show((ICityHall)MapObjectModel);
        }

        private void OnAttentionClick()
        {
            // The tap does nothing while the taxes are not ready.
            if (jPlayerProfile.UserCity.CityTaxes.IsReadyToCollect)
            {
                jPlayerProfile.UserCity.CityTaxes.CollectTaxes();
                isCollectedFromAttention = true;
            }
        }
        
        /// <summary>
        /// Every collection dispatches the collection signal and credits the coins as soft
        /// currency; the fly animation is added only when the collection came from the attention
        /// marker.
        /// </summary>
        private void TaxesCollected(int coins) {
            jSignalOnTaxesCollection.Dispatch(coins);
            jPlayerProfile.PlayerResources.AddSoftCurrency(coins);
            if(isCollectedFromAttention)
            {
                isCollectedFromAttention = false;
                // The animation starts at the building's position by default, and at the marker's
                // achievement image when an attention view exists.
                Vector3 startPosition = CacheMonobehavior.CachedTransform.position;
                BuildingStatesAttentionView attentionView = AttentionComponent.AttentionView;
                if(attentionView != null)
                {
                    startPosition = attentionView.ActievementImage.gameObject.transform.position;
                }
                jStartUiObjectOverlayAnimationSignal.Dispatch(startPosition, FlyDestinationType.SoftCoins, null, coins.ToString());
            }
           

            ShowAttentionIfNeeded();
        }


        public void ShowAttentions()
        {
            ShowAttentionIfNeeded();
        }
    }
}
