/*
 * Runs the step that upgrades a second dwelling with products. It appends one action focused on a
 * town dwelling that targets the upgrade-with-products panel, followed by the shared actions from
 * AddUpgradeBuildingActions. This action locks swiping, keeps looker colliders active, and leaves
 * the HUD buttons as they are.
 */
using System;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.Upgrade;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
	public class HardTutorialViewUpgradeSecondResidentalWithProducts : HardTutorialView
	{
		[Inject]
		public SignalOnBuyMissingProductsAction jSignalOnBuyMissingProductsAction { get; set; }

		public override void OnTutorialStepStarted ( StepType stepType, Action onComplete )
		{
			// Any other step type returns before the base call and queues nothing.
			if ( stepType != StepType.UpgradeSecondResidentalWithProducts )
				return;
			
			base.OnTutorialStepStarted(stepType, onComplete);

			var showUpgradeAction = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
			showUpgradeAction.Init(FindDwellingGameObject, blockOtherElements: true);
			showUpgradeAction.TargetPanelType = typeof(UpgradeWithProductsPanelView);
			showUpgradeAction.NeedDisableBuildingsColliders = true;
			showUpgradeAction.IsNeedToLockSwipe = true;
			showUpgradeAction.SetReplic("TUTORIAL_REPLIC_YOU_COLECTED_ALL", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Idle, false);
			// FindDwelling runs twice here, once for the permitted collider and once for the
			// camera target. Each call is a fresh lookup.
			showUpgradeAction.PermittedColliderBuilding = FindDwelling();
			showUpgradeAction.IsLookerCollidersActive = true;
			showUpgradeAction.SetCamera(GetProperPositionForBuilding(FindDwelling().MapObjectModel), speed: 2);
			ActionsToDoList.Add(showUpgradeAction);
			// The shared upgrade actions are appended after the panel action.
			AddUpgradeBuildingActions();
			ActionCompletedCallback();
		}

		private GameObject FindDwellingGameObject ()
		{
			return FindDwelling().CacheMonobehavior.CachedGameObject;
		}
		
		private MapObjectView FindDwelling ()
		{
			return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.DwellingHouse);
		}
	}
}
