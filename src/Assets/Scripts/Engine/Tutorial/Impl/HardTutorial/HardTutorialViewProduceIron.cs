/*
 * Builds the tutorial step that produces iron in the HeavyIndustry mine, and does nothing for any
 * other step type. The actions are queued in order: a one-second wait, a greeting replic from the
 * engineer, tapping the mine to open MinePanelView, dragging the first product item onto the panel
 * to start iron production, and waiting for the production to finish. If the first item lacks
 * resources when its action activates, a panel-shown listener moves the highlight first to the
 * not-enough panel's buy button and then to the buy popup's yes button. All three
 * production-related actions share the IsFinishProduce predicate.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewProduceIron : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, System.Action onComplete)
        {
            if (stepType != StepType.ProduceIron)
            {
                return;
            }            
            
            base.OnTutorialStepStarted(stepType, onComplete);
            
            AddWaitForSecondsAction(1.0f);
            
            AddOnlyReplicAction("TUTORIAL_REPLIC_HELLO_INDUSTRIAL", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.Cool, true);
            
            var mineView = FindMine();
            var minePanel = UIManager.GetPanel<MinePanelView>();
            
            TutorialActionShowPanel actionOpenMinePanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            // FindMineGameObject is passed as a method group, so the mine's GameObject is looked
            // up when the action calls it.
            actionOpenMinePanel.Init(FindMineGameObject, true);
            actionOpenMinePanel.TargetPanelType = typeof(MinePanelView);
            actionOpenMinePanel.SetReplic("TUTORIAL_REPLIC_TAP_ON_MINE", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.LookAt, false);
            actionOpenMinePanel.NeedDisableBuildingsColliders = true;
            actionOpenMinePanel.PermittedColliderBuilding = mineView;
            actionOpenMinePanel.IsNeedToLockSwipe = true;
            actionOpenMinePanel.IsLookerCollidersActive = true;
            // The camera is aimed at a position computed from the mine model, the same way as for
            // the start action below.
            actionOpenMinePanel.SetCamera(GetProperPositionForBuilding(mineView.MapObjectModel), 0f, 2f);
            ActionsToDoList.Add(actionOpenMinePanel);
            
            TutorialActionStartFactoryOrMineProduction actionStartProduceIron = jInjectionBinder.GetInstance<TutorialActionStartFactoryOrMineProduction>();
            VeilParams veilParams = new VeilParams {PointerMode = PointerMode.Drag, DragTargetObject = minePanel.gameObject};
            // The highlight target is the parent of the first draggable product item.
            // DraggableProductItems must hold at least one item here, or the index throws. The
            // drag target is the whole mine panel.
            actionStartProduceIron.Init(minePanel.DraggableProductItems[0].transform.parent.gameObject, true, veilParams);
            // The production target is the mine model found by sector and type, paired with IronID
            // and the value 0.
            actionStartProduceIron.SetMembers(TutorialConst.IronID, 0, FindMapObject<IMineObject>(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine));
            actionStartProduceIron.IsNeedToLockSwipe = true;
            actionStartProduceIron.OnActivate += () =>
            {
                // Resources are checked only when the action activates. If the item can produce
                // right away, no listener is added.
                if (!minePanel.DraggableProductItems[0].IsProductsEnoughtForProduction)
                {
                    // This flag is a fresh local for each activation and is captured by the
                    // listener. Only the first not-enough panel moves the highlight. A later
                    // not-enough panel matches neither branch.
                    bool notEnoughPanelShowedOnce = false;
                    // The listener is not removed in this method. The IsCompleted check makes it
                    // ignore panels once the start action has completed.
                    jSignalOnShownPanel.AddListener(panel =>
                    {
                        if (actionStartProduceIron.IsCompleted == false)
                        {
                            var notEnoughView = panel as NotEnoughtResourcesPanel;
                            var buyPopupView = panel as BuyPopupView;

                            if (notEnoughPanelShowedOnce == false && notEnoughView != null)
                            {
                                notEnoughPanelShowedOnce = true;
                                // The offsets passed here come from GetVeilParamWithOffsets(0,
                                // -0.1f, 0, 0).
                                actionStartProduceIron.SwitchHighlight(notEnoughView.BuyButton.gameObject, true, VeilParams.GetVeilParamWithOffsets(0, -0.1f, 0, 0));
                            }
                            else if (buyPopupView != null)
                            {
                                // Each time a buy popup opens before the action completes, the
                                // highlight moves to its yes button.
                                actionStartProduceIron.SwitchHighlight(buyPopupView.YesButton.gameObject, true);
                            }
                        }
                    });
                }
            };

            actionStartProduceIron.SetReplic("TUTORIAL_REPLIC_DRAG_PRODUCT_TO_MINE", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.Idle, false);
            actionStartProduceIron.SetCamera(GetProperPositionForBuilding(mineView.MapObjectModel), 0f, 2f);
            ActionsToDoList.Add(actionStartProduceIron);
            
            TutorialActionFinishFactoryOrMineProduction actionFinishProduceIron = jInjectionBinder.GetInstance<TutorialActionFinishFactoryOrMineProduction>();
            // The null is cast so the compiler picks the GameObject overload of Init instead of
            // the delegate overload used above. As a result, this action highlights no object.
            actionFinishProduceIron.Init((GameObject)null, true);
            actionFinishProduceIron.IsNeedToLockSwipe = true;
            actionFinishProduceIron.ProductionBuilding = FindMapObject<IMineObject>(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine);
            // Using assignment instead of += replaces any handler already attached to OnComplete.
            actionFinishProduceIron.OnComplete = () =>
                                                 {
                                                     minePanel.Hide();
                                                 };
            ActionsToDoList.Add(actionFinishProduceIron);
            
            
            // All three actions get the same predicate, which turns true once the mine has
            // products to collect.
            actionOpenMinePanel.SetDependencyWithAction(IsFinishProduce);
            actionStartProduceIron.SetDependencyWithAction(IsFinishProduce);
            actionFinishProduceIron.SetDependencyWithAction(IsFinishProduce);

            ActionCompletedCallback();
        }

        /// <summary>
        /// The mine model is looked up again on every call, so the result reflects its current
        /// state.
        /// </summary>
        private bool IsFinishProduce()
        {
            return FindMapObject<IMineObject>(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine).HasProductsToCollect;
        }
        
        private GameObject FindMineGameObject()
        {
            return FindMine().CacheMonobehavior.CachedGameObject;
        }
        
        /// <summary>
        /// Finds the mine's view on the map by sector and type. It is used for the camera, for the
        /// permitted collider and for the tap target.
        /// </summary>
        private MapObjectView FindMine() 
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine);
        }
    }
}
