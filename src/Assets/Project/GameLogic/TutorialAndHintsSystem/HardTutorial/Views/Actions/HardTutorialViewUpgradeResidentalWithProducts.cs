/*
 * Runs the tutorial step that upgrades a town dwelling with products. For its step type, it
 * appends one action that moves the camera to the dwelling, shows a tap hint, and targets the
 * upgrade-with-products panel. It then appends the shared actions from AddUpgradeBuildingActions.
 * HUD buttons and toggles are disabled while the first action is active and re-enabled when it
 * completes.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.Upgrade;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
	public class HardTutorialViewUpgradeResidentalWithProducts : HardTutorialView
	{
		[Inject]
		public SignalOnBuyMissingProductsAction jSignalOnBuyMissingProductsAction { get; set; }

		public override void OnTutorialStepStarted ( StepType stepType, Action onComplete )
		{
			// Any other step type returns before the base call, so nothing is queued for it.
			if ( stepType != StepType.UpgradeResidentalWithProducts )
				return;

			base.OnTutorialStepStarted(stepType, onComplete);

			var hudView = UIManager.GetPanel<HudView>();
			
			var showUpgradePanelAction = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
			// The dwelling is handed over as the method FindDwellingGameObject rather than as a
			// GameObject held here.
			showUpgradePanelAction.Init(FindDwellingGameObject, blockOtherElements: true);
			showUpgradePanelAction.TargetPanelType = typeof(UpgradeWithProductsPanelView);
			showUpgradePanelAction.NeedDisableBuildingsColliders = true;
			showUpgradePanelAction.PermittedColliderBuilding = FindDwelling();
			showUpgradePanelAction.IsLookerCollidersActive = false;
			showUpgradePanelAction.SetReplic("TUTORIAL_REPLIC_TAP_ON_THE_BUILDING", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Attention, false);
			showUpgradePanelAction.OnActivate += delegate
			{
				hudView.SetButtonsAndTogglesEnabled(false);
			};
			showUpgradePanelAction.OnComplete += delegate
			{
				hudView.SetButtonsAndTogglesEnabled(true);
			};
			showUpgradePanelAction.SetCamera(GetProperPositionForBuilding(FindDwelling().MapObjectModel), speed: 2);
			ActionsToDoList.Add(showUpgradePanelAction);
			// These actions are appended after the panel action, so in ActionsToDoList the upgrade
			// actions come after opening the panel.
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
