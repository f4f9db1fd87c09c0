/*
 * Runs the tutorial step that unlocks the heavy sector. When its step type arrives, it appends
 * actions to ActionsToDoList in this order: guide the player to open a town dwelling's
 * upgrade-with-products panel, then play two character lines. If the intercity road is still
 * locked, it also leads the player through the road's repair panel. If the road's products are
 * unaffordable at that moment, it then leads them through the purchase popup. Each guided panel
 * action disables the HUD buttons while it is active and re-enables them when it completes.
 */
using System;
using System.Linq;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.Upgrade;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
	public class HardTutorialViewUnlockHeavySector : HardTutorialView
	{
		[Inject]
		public ICamera jCamera { get; set; }

		public override void OnTutorialStepStarted ( StepType stepType, Action onComplete )
		{
			// Only UnlockHeavySector is handled; any other step type returns before the base call
			// and queues nothing.
			if ( stepType != StepType.UnlockHeavySector )
				return;
			
			base.OnTutorialStepStarted(stepType, onComplete);

			var hudView = UIManager.GetPanel<HudView>();
			
			var showPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
			showPanel.Init(FindDwellingGameObject, blockOtherElements: true);
			showPanel.TargetPanelType = typeof (UpgradeWithProductsPanelView);
			showPanel.NeedDisableBuildingsColliders = true;
			// HUD buttons and toggles stay disabled while this action is active and are re-enabled
			// from OnComplete.
			showPanel.OnActivate += delegate
			{
				hudView.SetButtonsAndTogglesEnabled(false);
			};
			showPanel.OnComplete += delegate
			{
				hudView.SetButtonsAndTogglesEnabled(true);
			};
			showPanel.PermittedColliderBuilding = FindDwelling();
			showPanel.IsLookerCollidersActive = false;
			showPanel.SetCamera(GetProperPositionForBuilding(FindDwelling().MapObjectModel), speed: 2);
			ActionsToDoList.Add(showPanel);

			var method = AddOnlyReplicAction("TUTORIAL_REPLIC_NOT_ENOUGH_RESOURCES", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, true);
			// When the first line finishes, both the dwelling panel and the upgrade panel are
			// hidden before the engineer's reply plays.
			method.OnComplete += delegate 
			{
				UIManager.GetPanel<DwellingPanelView>().Hide();
				UIManager.GetPanel<UpgradeWithProductsPanelView>().Hide();
			};
			
			AddOnlyReplicAction("TUTORIAL_REPLIC_WITH_MY_PLEASURE", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.Idle, true);
			
			// This is checked at step start. If the road is already unlocked, no repair or
			// purchase actions are queued, and the step holds only the panel action and the two
			// lines.
			if (jGameManager.GlobalCityMap.IntercityRoad.IsLocked)
			{
				var showPanelMessage = AddShowBuildingPanelAction(typeof (RepairBuildingPanel), BusinessSectorsTypes.Town, 
					FindRoadGameObject, new Vector2(100, 100), new Vector2(100, 100));

				showPanelMessage.SetCamera(TutorialConst.IntercityRoadPos, 0.1f, 2f);
				showPanelMessage.IsLookerCollidersActive = true;
				showPanelMessage.IsNeedToLockSwipe = true;
				
				// A plain = replaces any handlers already attached to this action, unlike the +=
				// used on the dwelling action.
				showPanelMessage.OnActivate = delegate
				{
					// GetRoadAttention returns null when the road's attention object lacks a
					// BuildingStatesAttentionView, so the popup is only toggled when one exists.
					var attentionView = GetRoadAttention();
					if (attentionView != null)
					{
						attentionView.ShortPopup.gameObject.SetActive(true);
						attentionView.gameObject.SetActive(true);
					}
					hudView.SetButtonsAndTogglesEnabled(false);
				};
				showPanelMessage.OnComplete = delegate
				{
					var attentionView = GetRoadAttention();
					if (attentionView != null)
					{
						attentionView.ShortPopup.gameObject.SetActive(false);
						attentionView.gameObject.SetActive(false);
					}
					
					hudView.SetButtonsAndTogglesEnabled(true);
				};

				AddPressButtonAction(UIManager.GetPanel<RepairBuildingPanel>().RepairButton);

				var playerResources = jPlayerProfile.PlayerResources;
				
				// ToDictionary throws if two entries share a ProductID. For entries {ID 4, Count
				// 3} and {ID 9, Count 1}, it yields {4: 3, 9: 1}.
				var products  = jGameManager.GlobalCityMap.IntercityRoad.ProductsToUnlock.ProductsForBoth
					.ToDictionary(product => product.ProductID, product => product.Count);
				
				var price =  new Price
				{
					SoftPrice = 0,
					HardPrice = 0,
					PriceType = PriceType.OnlyResources,
					ProductsPrice = products
				}; 
				
				var veilParams = VeilParams.GetVeilParamWithOffsets(0, -0.1f, 0, 0);
				var isEnought = playerResources.IsEnoughtForBuy(price);

				// This is also read once, at step start. If the road's products are unaffordable,
				// two actions are appended: the Buy button on the not-enough-resources panel, then
				// the buy popup's Yes button, with the latter tied to the road's object type.
				if (!isEnought)
				{
					var tutorialActionPressButton = AddPressButtonAction(UIManager.GetPanel<Engine.UI.Views.NotEnoughtResourcesPanel.NotEnoughtResourcesPanel>().BuyButton, true, false, veilParams);
					tutorialActionPressButton.VeilParams = veilParams;
					var tutorialActionUnlockHeavySector = jInjectionBinder.GetInstance<TutorialActionRepairBuildingAction>();
					tutorialActionUnlockHeavySector.Init(UIManager.GetPanel<BuyPopupView>().YesButton.gameObject, blockOtherElements: true, veilParams:veilParams);
					tutorialActionUnlockHeavySector.MapObjectTypeToRepair = jGameManager.GlobalCityMap.IntercityRoad.ObjectTypeID;

					ActionsToDoList.Add(tutorialActionUnlockHeavySector);
				}
			}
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
		
		private BuildingStatesAttentionView GetRoadAttention ()
		{
			var roadView = jGameManager.GlobalCityMapView.IntercityRoadView;
			return roadView.GetAttentionGameObject().GetComponent<BuildingStatesAttentionView>();
		}
	}
}
