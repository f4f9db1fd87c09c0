/*
 * Sets up the hint that leads the player to a production building and has them start production
 * there. OnHintStarted acts only on its own hint type. It creates a start-production action that
 * looks up its target object only when the action asks for it. On activation that action moves the
 * camera and hides its pointer once a factory or mine panel opens or the UI is tapped. The first
 * action already in the list is made to wait on the new action's pre-activation check, and then
 * the new action is appended.
 */
using System;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Views.FactoryPanelView;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewWeAreReadyToStartProduction : HintTutorialView
    {
        /// <summary>
        /// Kept because FindTargetMapObject runs later, when the action calls it, and needs the
        /// hint's sector and building ID.
        /// </summary>
        private IHint _hint;
        public override HintType HintType                   => HintType.WeAreReadyToStartProduction;

        [Inject] public SignalOnShownPanel jSignalOnShownPopUpPanel { get; set; }
        [Inject] public SignalOnUiTap      jSignalOnUiTap           { get; set; }

        public override void OnHintStarted(IHint hint, Action<Boolean> onComplete)
        {
            // Each hint view is handed every started hint, so a view whose type does not match
            // returns before any base state is set.
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);
            _hint = hint;
            TutorialActionStartFactoryOrMineProduction actionStartProduction = jInjectionBinder.GetInstance<TutorialActionStartFactoryOrMineProduction>();
            // Given as a delegate, so the building's view is looked up when the action needs it,
            // not while the hint is being set up.
            actionStartProduction.Init(() => FindTargetMapObject(), true);
            actionStartProduction.OnActivate += () =>
            {
                IMapObject mapObject = FindMapObjectByID(hint.TroubleBuildingID);
                if (mapObject != null)
                {
                    actionStartProduction.SetCamera(GetCorrectPosition(mapObject), CameraZoomValue);
                }

                actionStartProduction.IsLookerCollidersActive = false;
                // Either a factory panel or a mine panel opening counts as reaching the building,
                // so both hide the pointer.
                jSignalOnShownPopUpPanel.AddListener(view =>
                                                     {
                                                         if (view is FactoryPanelView || view is MinePanelView)
                                                         {
                                                             actionStartProduction.HideLooker();
                                                         }
                                                     });
                // AddOnce: the first UI tap of any kind also hides the pointer.
                jSignalOnUiTap.AddOnce(o => actionStartProduction.HideLooker());
            };

            IProductionBuilding targetMapObject = FindMapObjectByID(hint.TroubleBuildingID) as IProductionBuilding;
            if (targetMapObject != null)
            {
                // Uses the first entry of AvaliableProducingGoods and index 0. If the building is
                // not an IProductionBuilding, the cast gives null and no members are set.
                actionStartProduction.SetMembers(targetMapObject.AvaliableProducingGoods[0].OutcomingProducts, 0, targetMapObject);
            }

            // Index 0 must already exist from base.OnHintStarted, otherwise this throws. That
            // first action waits on the start-production action's pre-activation check.
            ActionsToDoList[0].SetDependencyWithAction(actionStartProduction.PreActivateIsCompletedCheck);
            ActionsToDoList.Add(actionStartProduction);
            ActionCompletedCallback();
        }

        private GameObject FindTargetMapObject()
        {
            MapObjectView mapObjectView = jGameManager.GetMapView(_hint.TargetSector).GetMapObjectById(_hint.TroubleBuildingID);
            return mapObjectView.gameObject;
        }
    }
}
