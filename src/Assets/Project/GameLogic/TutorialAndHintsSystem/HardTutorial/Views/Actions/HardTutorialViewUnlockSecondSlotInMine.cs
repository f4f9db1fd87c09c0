/*
 * Runs the tutorial step that unlocks a second slot in the heavy-industry mine. The step itself
 * queues only a two-second wait. Every other action is built inside the wait's OnComplete handler,
 * so those actions reach ActionsToDoList only after the wait finishes, not when
 * ActionCompletedCallback runs. The handler queues, in order: a compliment, opening the dwelling
 * with the highest MapID, then its upgrade panel, a line about needing other products, opening the
 * mine panel if it is closed, and pressing the buy-new-slot button.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.Upgrade;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
	public class HardTutorialViewUnlockSecondSlotInMine : HardTutorialView
	{
		public override void OnTutorialStepStarted ( StepType stepType, Action onComplete )
		{
			if ( stepType != StepType.UnlockSecondSlotInMine )
				return;
			
			base.OnTutorialStepStarted(stepType, onComplete);

			// The mine view and the mine panel are fetched once at step start and captured by the
			// handler below. The later actions use these instances rather than ones looked up when
			// the wait ends.
			var mine = FindMine();
			var minePanel = UIManager.GetPanel<MinePanelView>();

			var waitAction = AddWaitForSecondsAction(2f);
			waitAction.OnComplete += delegate
			{
				AddOnlyReplicAction("TUTORIAL_REPLIC_GREAT_JOB", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Cool, true);
				
				var dwellingPanelView = UIManager.GetPanel<DwellingPanelView>();
				
				var showDwellingPanelAction = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
				showDwellingPanelAction.Init(FindDwellingGameObject, blockOtherElements: true);
				showDwellingPanelAction.TargetPanelType = typeof(DwellingPanelView);
				showDwellingPanelAction.NeedDisableBuildingsColliders = true;
				showDwellingPanelAction.IsNeedToLockSwipe = true;
				showDwellingPanelAction.PermittedColliderBuilding = FindDwelling();
				showDwellingPanelAction.IsLookerCollidersActive = true;
				showDwellingPanelAction.SetCamera(GetProperPositionForBuilding(FindDwelling().MapObjectModel), speed: 2);

				ActionsToDoList.Add(showDwellingPanelAction);

				var showUpgradeWithPanelAction = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
				showUpgradeWithPanelAction.Init(dwellingPanelView.UpgradeButton.gameObject, blockOtherElements: true, veilParams: VeilParams.GetVeilParamWithOffsets(-0.1f, -0.1f, -0.1f, -0.1f));
				showUpgradeWithPanelAction.TargetPanelType = typeof (UpgradeWithProductsPanelView);
				showUpgradeWithPanelAction.NeedDisableBuildingsColliders = true;
				showUpgradeWithPanelAction.IsNeedToLockSwipe = true;
				showUpgradeWithPanelAction.IsLookerCollidersActive = true;
				
				ActionsToDoList.Add(showUpgradeWithPanelAction);


				var messageMethod = AddOnlyReplicAction("TUTORIAL_REPLIC_WE_NEED_OTHER_PRODUCTS", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Attention, true);
				messageMethod.OnComplete = delegate 
				{
					UIManager.GetPanel<DwellingPanelView>().Hide();
					UIManager.GetPanel<UpgradeWithProductsPanelView>().Hide();
				};

				// Visibility is read when the wait ends, not at step start. If the mine panel is
				// already open, the list goes straight from the product line to the unlock-slot
				// action.
				if (!minePanel.Visible)
				{
					var showMinePanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
					showMinePanel.Init(FindMineGameObject, blockOtherElements: true);
					// On activation, the panel is told not to collect products when it shows, and
					// the world-space ready-products controller is hidden.
					showMinePanel.OnActivate += delegate
					{
						minePanel.CollectProductsOnShow = false;
						jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(false);
					};
					showMinePanel.TargetPanelType = typeof(MinePanelView);
					showMinePanel.NeedDisableBuildingsColliders = true;
					showMinePanel.PermittedColliderBuilding = mine;
					showMinePanel.IsNeedToLockSwipe = true;
					showMinePanel.MapObjectView = mine;
					showMinePanel.SetReplic("TUTORIAL_REPLIC_I_AM_ALWAYS_HERE", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.LookAt, false);
					showMinePanel.SetCamera(GetProperPositionForBuilding(mine.MapObjectModel), speed: 2);
					ActionsToDoList.Add(showMinePanel);
				}

				var veilParams = VeilParams.GetVeilParamWithOffsets(-0.1f, -0.1f, -0.1f, -0.1f);

				var unlockSlotAction = jInjectionBinder.GetInstance<TutorialActionUnlockSlots>();
				unlockSlotAction.Init(minePanel.BuyNewSlotButton.gameObject, true, veilParams);
				unlockSlotAction.IsNeedToLockSwipe = true;
				unlockSlotAction.NeedDisableBuildingsColliders = true;
				unlockSlotAction.MapObjectView = mine;
				// The target is a total of two unlocked slots in the mine.
				unlockSlotAction.TargetUnlockedSlotsCount = 2;
				
				ActionsToDoList.Add(unlockSlotAction);

				// This loop covers the whole list, including actions queued before this handler
				// ran, so each of them gets this view as ParentView.
				foreach (var action in ActionsToDoList)
				{
					action.ParentView = this;
				}
			};

			ActionCompletedCallback();
		}

		private GameObject FindMineGameObject ()
		{
			return FindMine().CacheMonobehavior.CachedGameObject;
		}
		
		private MapObjectView FindMine ()
		{
			return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine);
		}
		
		private GameObject FindQuestBuildingGameObject ()
		{
			return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.Quests).gameObject;
		}
		
		private GameObject FindDwellingGameObject ()
		{
			return FindDwelling().CacheMonobehavior.CachedGameObject;
		}
		
		private MapObjectView FindDwelling ()
		{
			// Lists every Town dwelling and sorts the list so index 0 holds the highest MapID,
			// then returns that dwelling's view. An empty list makes dwellings[0] throw.
			var dwellings = jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId()).FindAllMapObjects(MapObjectintTypes.DwellingHouse);
			dwellings.Sort(MapObjectIdComparison);
			var dwellingId = dwellings[0].MapID;
			return jGameManager.GetMapView(BusinessSectorsTypes.Town.GetBusinessSectorId()).GetMapObjectById(dwellingId);
		}

		private int MapObjectIdComparison (IMapObject a, IMapObject b)
		{
			// Returning b minus a sorts in descending order: MapIDs 3, 7, 5 become 7, 5, 3.
			return b.MapID.Value - a.MapID.Value;
		}

		/// <summary>
		/// Returns the GameObject of the quests building panel's item for
		/// TutorialConst.QuestSecondGoalID.
		/// </summary>
		private GameObject GetButton ()
		{
			var panelView = UIManager.GetPanel<Engine.UI.Extensions.QuestsBuildingPanel.QuestsBuildingPanelView>();
			return panelView.GetQuestItem(TutorialConst.QuestSecondGoalID).gameObject;
		}
	}
}
