/*
 * Drives the step where the player makes a first product: iron at the mine in the industrial
 * sector, or a crop on the agricultural field in the farm sector. After the sector wait, a how-to
 * screen is queued. Then one of two private builders appends its own actions: open the building's
 * panel, start production, and a 7 s wait that hides the panel. The how-to and the final wait are
 * tied through SetDependencyWithAction to IsIronProduced or IsCropProduced. Each call of those
 * checks reads the live mine or field from the current city map.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.ShipmentPlatform;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.Engine.UI.Views.ShipmentPlatform;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Shipment;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Warehouses;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.impl;
using AllaVex.GameLogic.CornUtilities;
using AllaVex.GameLogic.Quests.QuestsCustomProgress;
using AllaVex.Engine.UI.Extensions.Agricultural;
using AllaVex.GameLogic.MinePanel;
using strange.framework.api;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewProduceFirstProduct : TutorialView
    {
        /// <summary>
        /// The serialized buttons and planes come in iron and crop pairs. Only the pair matching
        /// the step's sector is used.
        /// </summary>
        [SerializeField]
        private Button _nextButtonHowToProduceIron;

        [SerializeField]
        private Button _nextButtonHowToProduceCrop;

        [SerializeField]
        private GameObject _productPlaneIron;
        [SerializeField]
        private GameObject _productPlaneCrop;

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Industrial_ProduceFirstProduct &&
                stepType != StepType.Farm_ProduceFirstProduct) return; 
            
            base.OnTutorialStepStarted(stepType, onComplete);
            var isIndustrial = (stepType == StepType.Industrial_ProduceFirstProduct);
            
            AddWaitForTargetSectorIfNeedActions(!isIndustrial ? FarmBusinesSectorID : HeavyBusinesSectorID, true);

            // Both the next button and the controller method are picked by sector. The cast to
            // Action gives the conditional operator a type, because two method groups alone have
            // none.
            TutorialActionHowToShowed howToAction = AddHowToShowAction(!isIndustrial
                                                   ? _nextButtonHowToProduceCrop.gameObject
                                                   : _nextButtonHowToProduceIron.gameObject, 
                                                   !isIndustrial 
                                                       ? (Action)TutorialViewSharedControls.HowToController.ShowHowToPlantCrops
                                                       : TutorialViewSharedControls.HowToController.ShowHowToProduceIron);

            // The same cast trick, with Func<bool>, picks the production check that this how-to
            // action depends on.
            howToAction.SetDependencyWithAction(isIndustrial ? (Func<bool>)IsIronProduced : IsCropProduced);

            // The branch builder runs after the how-to action, so its actions are appended behind
            // it.
            if (isIndustrial)
            {
                AddProduceIronActions();
            }
            else
            {
                AddProduceCropActions();
            }

            ActionCompletedCallback();
        }
        

        /// <summary>
        /// Builds the iron branch. The mine is found on the current city map while the queue is
        /// being built.
        /// </summary>
        private void AddProduceIronActions()
        {
            // Opens MinePanelView from the mine object. The camera is then moved to the shared
            // mine position.
            TutorialActionShowPanel shilPanel = AddShowPanelAction(typeof(MinePanelView), FindMineGameObject, MapObjectintTypes.Mine,
                new Vector2(110, 30), new Vector2(0, 90), EArrowMode.TopLeft);

            shilPanel.SetCamera(TutorialViewSharedControls.MineCameraPos, .1f, 2.5f);

            // Created through the injection binder so that its injected members are filled. It is
            // then configured here and appended to ActionsToDoList by hand.
            var actionStartMining = ((IInstanceProvider)jInjectionBinder).GetInstance<TutorialActionStartMineProduction>();
            actionStartMining.SetCamera(TutorialViewSharedControls.MineCameraPos, .1f, 2.5f);
            // Init receives the completion callback, the overlay look-at controller and the iron
            // product plane. The last argument, the target finder, is null.
            actionStartMining.Init(() => ActionCompletedCallback(),
                TutorialViewSharedControls.TutorialLookAtControllerOverlay, 
                _productPlaneIron, true, this, VeilParams.GetVeilParamWithOffsets(-0.1f, 0f, 0f, -0.15f), null);

            // The action is set for product id 157 and needs one started product.
            actionStartMining.Product = new Id<Product>(157);
            actionStartMining.CountNeedStartedProducingProducts = 1;
            // The cast assumes the object found for MapObjectintTypes.Mine implements IMineObject.
            actionStartMining.Mine =
                (IMineObject) jGameManager.CurrentCityMap.FindMapObject(MapObjectintTypes.Mine);

            ActionsToDoList.Add(actionStartMining);

            // Ties the panel step to the start-mining action's PreActivateIsCompletedCheck.
            shilPanel.SetDependencyWithAction(actionStartMining.PreActivateIsCompletedCheck);

            var waitAction = AddWaitForSecondsAction(7f);
            waitAction.OnComplete = () => { UIManager.GetPanel<MinePanelView>().Hide(); };
            // This final wait is tied to IsIronProduced. When it completes, the mine panel is
            // hidden.
            waitAction.SetDependencyWithAction(IsIronProduced);
        }

        /// <summary>
        /// Looks the mine up again on every call. Casting through object lets the explicit cast
        /// compile whatever the return type of FindMapObject is.
        /// </summary>
        private bool IsIronProduced()
        {
            IMineObject mine = (IMineObject)(object)jGameManager.CurrentCityMap.FindMapObject(MapObjectintTypes.Mine);
            var pool = mine.CurrentProduceSlots;
            
            // Returns true as soon as one slot is both unlocked and finished. An empty pool, or
            // one with only locked or unfinished slots, returns false.
            foreach (IProduceSlot slot in pool)
            {
                if (slot.IsUnlocked && slot.IsFinishedProduce)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Builds the crop branch. Unlike the mine branch, it sets no product id or count and
        /// passes no veil parameters.
        /// </summary>
        private void AddProduceCropActions()
        {
            TutorialActionShowPanel panel = AddShowPanelAction(typeof(AgriculturalPanelView), FindAgriculturalFieldGameObject, MapObjectintTypes.AgriculturalField,
                new Vector2(20, 60), new Vector2(0, 60), EArrowMode.TopLeft);
            panel.SetCamera(TutorialViewSharedControls.CropsCameraPos, .1f, 2.5f);
            
            var aCrop = ((IInstanceProvider)jInjectionBinder).GetInstance<TutorialActionOnStartMakingCrop>();
            // Init receives the crop plane, with null veil parameters and no target finder.
            aCrop.Init(() => ActionCompletedCallback(),
                TutorialViewSharedControls.TutorialLookAtControllerOverlay, 
                _productPlaneCrop, true, this, null, null);
            aCrop.SetCamera(TutorialViewSharedControls.CropsCameraPos, .1f, 2.5f);
            ActionsToDoList.Add(aCrop);
            // Ties the panel step to the crop action's PreActivateIsCompletedCheck.
            panel.SetDependencyWithAction(aCrop.PreActivateIsCompletedCheck);
            
            // The crop wait is tied to IsCropProduced. When it completes, the agricultural panel
            // is hidden.
            var waitAction = AddWaitForSecondsAction(7f);
            waitAction.OnComplete = () => { UIManager.GetPanel<AgriculturalPanelView>().Hide(); };
            waitAction.SetDependencyWithAction(IsCropProduced);
        }


        /// <summary>
        /// Reads the field from the current city map on each call. Only the state Progress3 counts
        /// as produced; every other state returns false.
        /// </summary>
        private bool IsCropProduced()
        {
            IAgriculturalField agriculturalField =
                (IAgriculturalField)(object)jGameManager.CurrentCityMap.FindMapObject(MapObjectintTypes.AgriculturalField);
            return agriculturalField.CurrentState == AgriculturalFieldState.Progress3;
        }
    }
}
