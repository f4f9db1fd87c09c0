/*
 * Guides the player through confirming construction of a building whose type is in
 * MapObjectTypesNeedToBuild. Activate subscribes to the confirm-construct and map-object-move
 * signals and sets the pointer arrow from whether the construction area is free. Each later move
 * refreshes the arrow the same way. A confirmation for a listed type completes the step, and
 * DoCompleteAction drops both listeners before the base class runs.
 */
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.LanraRa.Utilities;
using global::Assets.Scripts.Engine.BuildingSystem.MapObjects;
using global::Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    using System.Collections.Generic;

    public class TutorialActionConfirmBuildBuilding : TutorialAction
    {
        /// <summary>
        /// Types that satisfy the step; a match on any one listed type is enough.
        /// </summary>
        public List<Id<IMapObjectType>> MapObjectTypesNeedToBuild = new List<Id<IMapObjectType>>();

        [Inject] public SignalTutorialOnConfirmConstruct jSignalTutorialOnConfirmConstruct { get; set; }

        [Inject] public IConstructionController jConstructionController { get; set; }

        [Inject] public SignalMoveMapObjectView jSignalMoveMapObjectView { get; set; }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc.Invoke())
                return true;
            
            foreach (var id in MapObjectTypesNeedToBuild)
            {
                // Scans the map of this action's business sector. For example, with the list
                // holding type A and that map holding an A object whose IsConstructed is false,
                // the check returns true at once.
                foreach (var o in jGameManager.GetMap(SectorID.GetBusinessSectorId()).MapObjects)
                {
                    if (o.ObjectTypeID == id && !o.IsConstructed)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        public override void Activate()
        {
            base.Activate();
            jSignalTutorialOnConfirmConstruct.RemoveListener(OnConstructConfirmed);
            jSignalTutorialOnConfirmConstruct.AddListener(OnConstructConfirmed);
            
            jSignalMoveMapObjectView.RemoveListener(OnMapObjectMove);
            jSignalMoveMapObjectView.AddListener(OnMapObjectMove);

            // Click is shown when IsAreaFree is true and OkHand otherwise; OnMapObjectMove repeats
            // the same choice.
            CurrentTutorialLookAtController.UpdateArrow(jConstructionController.IsAreaFree
                                                            ? PointerMode.Click
                                                            : PointerMode.OkHand);
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            // Both subscriptions from Activate are removed, so neither handler runs after the step
            // ends.
            jSignalTutorialOnConfirmConstruct.RemoveListener(OnConstructConfirmed);
            jSignalMoveMapObjectView.RemoveListener(OnMapObjectMove);
            base.DoCompleteAction(isCancel);
        }

        private void OnMapObjectMove(Vector2F newPos, IMapObject obj)
        {
            CurrentTutorialLookAtController.UpdateArrow(jConstructionController.IsAreaFree
                                                            ? PointerMode.Click
                                                            : PointerMode.OkHand);
        }

        void OnConstructConfirmed(MapObjectView obj)
        {
            // Confirmations of types outside the list are ignored and the step stays active.
            if (MapObjectTypesNeedToBuild.Contains(obj.ObjectTypeId))
            {
                DoCompleteAction();
            }
        }
    }
}
