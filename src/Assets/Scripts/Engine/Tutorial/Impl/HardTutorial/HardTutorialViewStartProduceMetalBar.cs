/*
 * Builds the tutorial step that starts and finishes metal-bar production in the HeavyIndustry
 * factory, and does nothing for any other step type. The actions are queued in order: a one-second
 * wait, tapping the factory to open FactoryPanelView, dragging the first product item onto the
 * panel with IronBarID as the product, and waiting for production to finish before hiding the
 * panel. If the first item lacks resources when its action activates, a panel-shown listener moves
 * the highlight first to the not-enough panel's buy button and then to the buy popup's yes button.
 * All three factory actions share the IsFinishProduce predicate.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.Engine.UI.Views.FactoryPanelView;
using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewStartProduceMetalBar: HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, System.Action onComplete)
        {
            if (stepType != StepType.StartProduceMetalBar)
            {
                return;
            }
            
            base.OnTutorialStepStarted(stepType, onComplete);
            
            // A one-second wait is the first queued action.
            AddWaitForSecondsAction(1.0f);
            
            var facroryView = FindFactory();
            var factoryPanel = UIManager.GetPanel<FactoryPanelView>();
            
            TutorialActionShowPanel actionOpenFactoryPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            // FindFactoryGameObject is passed as a method group, so the factory is looked up when
            // the action calls it.
            actionOpenFactoryPanel.Init(FindFactoryGameObject, true);
            actionOpenFactoryPanel.TargetPanelType = typeof(FactoryPanelView);
            actionOpenFactoryPanel.NeedDisableBuildingsColliders = true;
            actionOpenFactoryPanel.PermittedColliderBuilding = facroryView;
            actionOpenFactoryPanel.IsNeedToLockSwipe = true;
            actionOpenFactoryPanel.IsLookerCollidersActive = true;
            actionOpenFactoryPanel.SetCamera(GetProperPositionForBuilding(facroryView.MapObjectModel), 0f, 2f);
            ActionsToDoList.Add(actionOpenFactoryPanel);
            
            TutorialActionStartFactoryOrMineProduction actionStartProduceIronBar = jInjectionBinder.GetInstance<TutorialActionStartFactoryOrMineProduction>();
            VeilParams veilParams = new VeilParams {PointerMode = PointerMode.Drag, DragTargetObject = factoryPanel.gameObject};
            // The highlight target is the parent of the first draggable item, so
            // DraggableProductItems must not be empty. The drag target is the whole factory panel.
            actionStartProduceIronBar.Init(factoryPanel.DraggableProductItems[0].transform.parent.gameObject, true, veilParams);
            actionStartProduceIronBar.OnActivate += () =>
            {
                // Resources are checked once, at activation. If the item can produce right away,
                // no listener is added.
                if (!factoryPanel.DraggableProductItems[0].IsProductsEnoughtForProduction)
                {
                    // This flag is a fresh local for each activation, captured by the listener.
                    // After the first not-enough panel, later ones match neither branch.
                    bool notEnoughPanelShowedOnce = false;
                    // The listener stays attached after this method returns. Once the start action
                    // completes, the IsCompleted check makes it ignore every panel.
                    jSignalOnShownPanel.AddListener(panel =>
                    {
                        if (actionStartProduceIronBar.IsCompleted == false)
                        {
                            var notEnoughView = panel as NotEnoughtResourcesPanel;
                            var buyPopupView = panel as BuyPopupView;

                            if (notEnoughPanelShowedOnce == false && notEnoughView != null)
                            {
                                notEnoughPanelShowedOnce = true;
                                actionStartProduceIronBar.SwitchHighlight(notEnoughView.BuyButton.gameObject, true, VeilParams.GetVeilParamWithOffsets(0, -0.1f, 0, 0));
                            }
                            else if (buyPopupView != null)
                            {
                                // Each time a buy popup opens before completion, the highlight
                                // moves to its yes button.
                                actionStartProduceIronBar.SwitchHighlight(buyPopupView.YesButton.gameObject, true);
                            }
                        }
                    });
                }
            };
            // The factory model is looked up by sector and type and paired with IronBarID and the
            // value 0.
            actionStartProduceIronBar.SetMembers( TutorialConst.IronBarID, 0, FindMapObject<IFactoryObject>(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Factory));
            actionStartProduceIronBar.IsNeedToLockSwipe = true;
            actionStartProduceIronBar.SetCamera(GetProperPositionForBuilding(facroryView.MapObjectModel), 0f, 2f);
            ActionsToDoList.Add(actionStartProduceIronBar);
        
            TutorialActionFinishFactoryOrMineProduction actionFinishProduceIronBar = jInjectionBinder.GetInstance<TutorialActionFinishFactoryOrMineProduction>();
            // The cast selects the GameObject overload of Init, so this action highlights no
            // object.
            actionFinishProduceIronBar.Init((GameObject)null, true);
            actionFinishProduceIronBar.IsNeedToLockSwipe = true;
            actionFinishProduceIronBar.ProductionBuilding = FindMapObject<IFactoryObject>(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Factory);
            // Assignment replaces any earlier OnComplete handler. The only handler left hides the
            // factory panel.
            actionFinishProduceIronBar.OnComplete = () =>
            {
                factoryPanel.Hide();
            };
            ActionsToDoList.Add(actionFinishProduceIronBar);
            
            // All three actions get the same predicate, which turns true once the factory has
            // products to collect.
            actionOpenFactoryPanel.SetDependencyWithAction(IsFinishProduce);
            actionStartProduceIronBar.SetDependencyWithAction(IsFinishProduce);
            actionFinishProduceIronBar.SetDependencyWithAction(IsFinishProduce);
  
            ActionCompletedCallback();
        }

        /// <summary>
        /// The factory model is looked up again on every call, so the result tracks its current
        /// production state.
        /// </summary>
        private bool IsFinishProduce()
        {
            return FindMapObject<IFactoryObject>(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Factory).HasProductsToCollect;
        }
        
        private GameObject FindFactoryGameObject()
        {
            return FindFactory().CacheMonobehavior.CachedGameObject;
        }

        /// <summary>
        /// Finds the factory's view on the map by sector and type. It is used for the camera, for
        /// the permitted collider and for the tap target.
        /// </summary>
        private MapObjectView FindFactory()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Factory);
        }
    }
}
