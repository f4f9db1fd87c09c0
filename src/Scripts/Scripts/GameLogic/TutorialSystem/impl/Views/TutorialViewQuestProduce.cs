/*
 * Guides the player to start production at the sector's factory and wait for the first product.
 * Only the farm step queues a how-to screen first. Both steps then open FactoryPanelView, queue a
 * start-production action veiled over that panel, and queue a 7 s wait that hides the panel.
 * IsProduced scans the factory's slots on the current city map. It is attached through
 * SetDependencyWithAction to the how-to, the start action and the final wait, and it also feeds
 * the panel step's combined check.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.FactoryPanelView;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.Engine.UI.Views.FactoryPanelView;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl.Factories.Producing;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.FactorySkeletonPanel;
using AllaVex.GameLogic.Quests.Core.QuestTasks;
using AllaVex.GameLogic.Quests.QuestsCustomProgress;
using strange.framework.api;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewQuestProduce : TutorialView
    {
        [SerializeField]
        private Button _nextButton;

        /// <summary>
        /// The product plane handed to the start-production action; the same one is used for both
        /// sectors.
        /// </summary>
        [SerializeField]
        private GameObject _productPlane;

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Industrial_QuestProduce && stepType != StepType.Farm_QuestProduce) return;
            base.OnTutorialStepStarted(stepType, onComplete);

            var isIndustrial = (stepType == StepType.Industrial_QuestProduce);
            

            AddWaitForTargetSectorIfNeedActions(!isIndustrial? FarmBusinesSectorID:HeavyBusinesSectorID, true);


            // Fetched once and used for two things: the veil target and the final Hide call.
            var factoryPanelView = UIManager.GetPanel<FactoryPanelView>();


            // The industrial step skips the how-to screen and goes straight to the panel.
            if (!isIndustrial)
            {
                AddHowToShowAction(_nextButton.gameObject, TutorialViewSharedControls.HowToController.ShowHowToProduceBread).SetDependencyWithAction(IsProduced);
            }

            var actionShowFactory = AddShowPanelAction(typeof(FactoryPanelView), FindFactoryGameObject, MapObjectintTypes.Factory, new Vector2(20, 0), new Vector2(40, 0), EArrowMode.TopLeft);
            actionShowFactory.SetCamera(!isIndustrial? TutorialViewSharedControls.BakeryCameraPos:TutorialViewSharedControls.FactoryCameraPos, .1f, 2.5f);

            // Created through the injection binder so its injected members are filled, then
            // appended by hand.
            var startProduce = ((IInstanceProvider)jInjectionBinder).GetInstance<TutorialActionStartFactoryProduction>();
            // The veil targets the factory panel's transform with SiblingOffset -1 and fixed
            // corner offsets. No target finder is given.
            startProduce.Init(() => ActionCompletedCallback(), 
                TutorialViewSharedControls.TutorialLookAtControllerOverlay, 
                _productPlane, 
                true, this,
                new VeilParams {TargetObject = factoryPanelView.transform, SiblingOffset = -1, OffsetMin = new Vector2(-0.1f,0), OffsetMax = new Vector2(0,-0.15f) }, null);
            startProduce.SetCamera(!isIndustrial ? TutorialViewSharedControls.BakeryCameraPos : TutorialViewSharedControls.FactoryCameraPos, .1f, 2.5f);



            // The farm step uses product id 134 and the industrial step uses 327.
            startProduce.Product = new Id<Product>(!isIndustrial ? 134 : 327);
            startProduce.SetDependencyWithAction(IsProduced);
            ActionsToDoList.Add(startProduce);
            


            // True if either check passes. For example, when the start action's pre-check is false
            // but a slot has already finished, the panel step's check is still true.
            actionShowFactory.SetDependencyWithAction(() => startProduce.PreActivateIsCompletedCheck() || IsProduced());

            // Tied to IsProduced. When it completes, the factory panel is hidden.
            var waitAction = AddWaitForSecondsAction(7f);
            waitAction.OnComplete = () => { factoryPanelView.Hide(); };
            waitAction.SetDependencyWithAction(IsProduced);


            ActionCompletedCallback();
        }


        /// <summary>
        /// Looks up the factory on every call. The cast assumes the object found for
        /// MapObjectintTypes.Factory implements IFactoryObject.
        /// </summary>
        private bool IsProduced()
        {
            IFactoryObject factory = (IFactoryObject)(object)jGameManager.CurrentCityMap.FindMapObject(MapObjectintTypes.Factory);
            var pool = factory.CurrentProduceSlots;
            
            // Returns true on the first slot that is both unlocked and finished. An empty pool, or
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
    }
}
