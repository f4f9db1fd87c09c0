/*
 * Runs the hard-tutorial step for upgrading the third dwelling house. When that step starts, it
 * queues three things in order: a dialogue line, a show-panel action that frames the camera on the
 * dwelling and waits for the upgrade-with-products panel, and the actions from
 * AddUpgradeBuildingActions. Each of these targets the same dwelling, which is looked up by
 * sector, type and the fixed tutorial grid position. Once the list is filled, it calls
 * ActionCompletedCallback.
 */
using System;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewUpgradeThirdResidentalToFirstLevel : HardTutorialView
    {
        [Inject] public SignalOnBuyMissingProductsAction jSignalOnBuyMissingProductsAction { get; set; }

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            // Returns early for any other step, so the base setup and the queued actions happen
            // only for this one.
            if (stepType != StepType.UpgradeThirdResidentalToFirstLevel)
            {
                return;
            }

            base.OnTutorialStepStarted(stepType, onComplete);
            this.AddOnlyReplicAction("TUTORIAL_REPLIC_WE_NEED_SOME_PRODUCTS", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, true);

            var action = this.jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            // A method group is passed rather than its result, so the dwelling's GameObject is
            // looked up whenever the action invokes the delegate.
            action.Init(this.FindDwellingGameObject, true, null);
            action.TargetPanelType = typeof(Upgrade.UpgradeWithProductsPanelView);
            action.NeedDisableBuildingsColliders = true;
            action.IsNeedToLockSwipe = true;
            action.PermittedColliderBuilding = this.FindDwelling();
            action.IsLookerCollidersActive = true;
            action.SetCamera(this.GetProperPositionForBuilding(this.FindDwelling().MapObjectModel), 0, 2f);
            action.ParentView = this;

            // The show-panel action is added before the upgrade actions, so the panel step comes
            // first in the list.
            this.ActionsToDoList.Add(action);
            this.AddUpgradeBuildingActions();

            this.ActionCompletedCallback();
        }

        private GameObject FindDwellingGameObject()
        {
            return this.FindDwelling().CacheMonobehavior.CachedGameObject;
        }

        /// <summary>
        /// Searches the map afresh on every call, with no caching; the step setup and
        /// FindDwellingGameObject each trigger their own lookup.
        /// </summary>
        private MapObjectView FindDwelling()
        {
            return this.FindMapObjectViewOnMapByType(
                BusinessSectorsTypes.Town,
                MapObjectintTypes.DwellingHouse,
                0,
                TutorialConst.Residental3Pos.intX,
                TutorialConst.Residental3Pos.intY);
        }
    }
}
