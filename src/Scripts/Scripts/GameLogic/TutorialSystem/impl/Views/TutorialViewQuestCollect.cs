/*
 * Has the player collect the finished product from the sector's factory. A single injected
 * ship-product action is queued behind the sector wait. It uses the world-space look-at controller
 * and finds its target through FindProduct, which scans the ready-products indicator.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.CornUtilities;
using strange.framework.api;
using UnityEngine;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewQuestCollect : TutorialView
    {
        /// <summary>
        /// Serialized reference that FindProduct reads its items from.
        /// </summary>
        [SerializeField]
        private ReadyProductsIndicator _readyProductsIndicator;

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Industrial_QuestCollect && stepType != StepType.Farm_QuestCollect) return;
            base.OnTutorialStepStarted(stepType, onComplete);

            var isIndustrial = (stepType == StepType.Industrial_QuestCollect);


            AddWaitForTargetSectorIfNeedActions(!isIndustrial ? FarmBusinesSectorID : HeavyBusinesSectorID, true);


            // Created through the injection binder so its injected members are filled, then
            // configured and appended by hand.
            var action = ((IInstanceProvider)jInjectionBinder).GetInstance<TutorialActionShipProductFromFactory>();
            // Init receives the world-space controller, default veil parameters and no product
            // plane. FindProduct is passed as a delegate and runs when the target is needed.
            action.Init(() => ActionCompletedCallback(), 
                TutorialViewSharedControls.TutorialLookAtControllerWorldSpace, 
                null, true, this, VeilParams.Default, FindProduct);
            // The camera goes to the bakery position for farm and the factory position for
            // industrial.
            action.SetCamera(!isIndustrial
                                 ? TutorialViewSharedControls.BakeryCameraPos
                                 : TutorialViewSharedControls.FactoryCameraPos, 0.5f, 2.5f);
            ActionsToDoList.Add(action);

            ActionCompletedCallback();
        }

        /// <summary>
        /// Returns the tap area of the first non-null item, or null when the container is empty or
        /// holds only null entries.
        /// </summary>
        private GameObject FindProduct()
        {
            foreach (var item in _readyProductsIndicator.ItemContainer.CurrentItems)
            {
                // The explicit cast throws for an item of another type, so the null check below
                // only skips null entries.
                ReadyProductItem readyProductItem = (ReadyProductItem) item;
                if (readyProductItem != null)
                    return readyProductItem.ButtonTapArea;
            }

            return null;
        }
    }
}
