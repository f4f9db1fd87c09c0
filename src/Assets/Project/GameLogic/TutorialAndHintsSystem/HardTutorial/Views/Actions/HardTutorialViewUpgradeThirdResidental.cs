/*
 * Runs the third dwelling-upgrade step. For its step type, it appends the following actions in
 * order. First, an engineer line with the camera moved to the heavy-industry mine, then a second
 * engineer line. Next, an action targeting the dwelling panel on the town dwelling with the
 * highest MapID, and an action on that panel's upgrade button that targets the
 * upgrade-with-products panel. Last come the shared actions from AddUpgradeBuildingActions. Both
 * panel actions switch the HUD buttons and toggles off when activated and back on when completed.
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

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
	public class HardTutorialViewUpgradeThirdResidental : HardTutorialView
	{
		[Inject]
		public SignalOnBuyMissingProductsAction jSignalOnBuyMissingProductsAction { get; set; }

		public override void OnTutorialStepStarted ( StepType stepType, Action onComplete )
		{
			// Other step types return before the base call and queue nothing.
			if ( stepType != StepType.UpgradeThirdResidental )
				return;

			base.OnTutorialStepStarted(stepType, onComplete);

			var hudView = UIManager.GetPanel<HudView>();

			var heavySector = FindMine();
			var actionMethod = AddOnlyReplicAction("TUTORIAL_REPLIC_DONT_FORGET_ABOUT_INDUSTRIAL", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.LookAt, true);
			// Only this first line moves the camera; the second line is added without a camera
			// position of its own.
			actionMethod.SetCamera(GetProperPositionForBuilding(heavySector.MapObjectModel), speed: 2);
			AddOnlyReplicAction("TUTORIAL_REPLIC_YOU_HAVE_ALL", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.Cool, true);
			
			var showDwellingPanelAction = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
			showDwellingPanelAction.Init(FindDwellingGameObject, blockOtherElements: true);
			showDwellingPanelAction.TargetPanelType = typeof(DwellingPanelView);
			showDwellingPanelAction.NeedDisableBuildingsColliders = true;
			showDwellingPanelAction.OnActivate += delegate
			{
				hudView.SetButtonsAndTogglesEnabled(false);
			};
			showDwellingPanelAction.OnComplete += delegate
			{
				hudView.SetButtonsAndTogglesEnabled(true);
			};
			showDwellingPanelAction.PermittedColliderBuilding = FindDwelling();
			showDwellingPanelAction.IsLookerCollidersActive = false;
			showDwellingPanelAction.SetCamera(GetProperPositionForBuilding(FindDwelling().MapObjectModel), speed: 2);
			ActionsToDoList.Add(showDwellingPanelAction);


			// The panel is fetched at step start, so its UpgradeButton GameObject is passed
			// directly. The dwelling, by contrast, is passed through a lookup method.
			var dwellingView = UIManager.GetPanel<DwellingPanelView>();
			
			var showUpgradePanelAction = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
			showUpgradePanelAction.Init(dwellingView.UpgradeButton.gameObject, blockOtherElements: true, veilParams:VeilParams.GetVeilParamWithOffsets(-0.1f, -0.1f, -0.1f, -0.1f));
			showUpgradePanelAction.TargetPanelType = typeof(UpgradeWithProductsPanelView);
			showUpgradePanelAction.NeedDisableBuildingsColliders = true;
			showUpgradePanelAction.OnActivate += delegate
			{
				hudView.SetButtonsAndTogglesEnabled(false);
			};
			showUpgradePanelAction.OnComplete += delegate
			{
				hudView.SetButtonsAndTogglesEnabled(true);
			};
			showUpgradePanelAction.PermittedColliderBuilding = FindDwelling();
			showUpgradePanelAction.IsLookerCollidersActive = true;
			ActionsToDoList.Add(showUpgradePanelAction);
			// The shared upgrade actions come last, after both panel actions.
			AddUpgradeBuildingActions();
			ActionCompletedCallback();
		}

		private UnityEngine.GameObject FindDwellingGameObject ()
		{
			return FindDwelling().CacheMonobehavior.CachedGameObject;
		}
		
		private MapObjectView FindDwelling ()
		{
			// Collects every Town dwelling and sorts the list so index 0 holds the highest MapID,
			// which is the dwelling this step focuses on. With no dwellings, dwellings[0] throws.
			var dwellings = jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId()).FindAllMapObjects(MapObjectintTypes.DwellingHouse);
			dwellings.Sort(MapObjectIdComparison);
			var dwellingId = dwellings[0].MapID;
			return jGameManager.GetMapView(BusinessSectorsTypes.Town.GetBusinessSectorId()).GetMapObjectById(dwellingId);
		}

		private int MapObjectIdComparison (IMapObject a, IMapObject b)
		{
			// Returning b minus a gives a descending order: MapIDs 2, 9, 4 sort to 9, 4, 2.
			return b.MapID.Value - a.MapID.Value;
		}
		
		private MapObjectView FindMine ()
		{
			return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine);
		}
	}
}
