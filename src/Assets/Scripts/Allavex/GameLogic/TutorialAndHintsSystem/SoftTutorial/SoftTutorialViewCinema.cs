/*
 * Builds the cinema soft tutorial on launch. It waits one second, lets the reward box popup close,
 * and shows the quests panel with the cinema quest bounced. If the cinema sits in a locked Town
 * subsector, it guides the unlock, including a resource purchase when resources are short. It ends
 * by having the player choose the cinema building. No step numbers are saved here; the unlock
 * stage is skipped or marked done through IsActionPartsCompleted and TrackCompletedActionsPart.
 */
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;



namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial
{
    public class SoftTutorialViewCinema : SoftTutorialView
    {
        #region Fields

        #endregion
        #region Properties

        protected override SoftTutorialType SoftTutorialType { get { return SoftTutorialType.Cinema; } }
        #endregion
        #region OverridedMethods

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            if (softTutorialType != SoftTutorialType)
                return;

            base.OnNeedToLaunchSoftTutorial(softTutorialType);

			// Fetched once so the wait handlers below share this panel instance.
			var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView> ();

            AddWaitForSecondsAction(1f);

            var chooseCinemaReward = UIManager.GetPanel<RewardBoxPopupView>();
            // Waits for the reward box popup to close. The full blocker is hidden both when this
            // action activates and when activation completes.
            var waitForCloseRewardBoxPopup = AddWaitForPanelCloseAction(chooseCinemaReward);
            waitForCloseRewardBoxPopup.IsLookerCollidersActive = false;
            waitForCloseRewardBoxPopup.OnActivate += () =>
                {
                    jTutorialViewSharedControls.FullBlockerGUI.Hide();
                };
            waitForCloseRewardBoxPopup.OnActivateCompleted += () =>
            {
                jTutorialViewSharedControls.FullBlockerGUI.Hide();
            };

            // The quests panel is shown only if it isn't visible already. The 3-second wait below
            // still scrolls and bounces in either case.
            if (!questsPanelView.Visible)
            {
                var showQuestPanelAction = AddShowBuildingPanelAction(typeof (QuestsBuildingPanelView),
                                                                      BusinessSectorsTypes.Town,
                                                                      FindQuestBuildingGameObject);
                showQuestPanelAction.IsNeedToLockSwipe = true;
                showQuestPanelAction.IsLookerCollidersActive = true;
            }

            var waitForSecond = AddWaitForSecondsAction(3f);
            waitForSecond.OnActivate += () =>
                {
                    var questView = questsPanelView.GetQuestItem(TutorialConst.QuestCinema);
                    questsPanelView.ScrollTo(questView);
                    questView.PlayBounce();
                };
            // The quests panel is hidden once the 3-second wait ends.
            waitForSecond.OnComplete += questsPanelView.Hide;

            // When the part is already recorded as completed, the whole unlock stage is skipped
            // and the flow goes to choosing the cinema.
            if (!IsActionPartsCompleted())
            {
                var subSectorView = FindSubSectorView();
                if (subSectorView == null)
                {
                    // No locked subsector holds the cinema, so the part is recorded as done with
                    // no unlock actions queued.
                    TrackCompletedActionsPart();
                }
                else
                {
                    var showUnlockPopupAction = AddWaitForPanelShowAction(typeof(UnlockAreaPopupView));
                    // Building colliders are disabled, and the subsector's own collider is
                    // re-enabled after activation, so that area is the one left tappable to open
                    // the unlock popup.
                    showUnlockPopupAction.NeedDisableBuildingsColliders = true;
                    showUnlockPopupAction.SetHighlight(subSectorView.gameObject, true,
                        VeilParams.GetVeilParamWithOffsets(150f, 150f, 150f, 150f));
                    showUnlockPopupAction.OnActivateCompleted += () =>
                        {
                            subSectorView.CacheMonobehavior.GetCacheComponent<Collider>().enabled = true;
                        };
                    // Moves the camera to the subsector's map center, passing 0.2 and 2 as the
                    // extra camera arguments.
                    showUnlockPopupAction.SetCamera(subSectorView.SubSector.MapPositionCenter, 0.2f, 2f);

                    var unlockPanel = UIManager.GetPanel<UnlockAreaPopupView>();
                    // Builds a resources-only price from the subsector's product prices, so the
                    // check below ignores any other price parts.
                    var price = new Price { PriceType = PriceType.OnlyResources, ProductsPrice = subSectorView.SubSector.Price.ProductsPrice };

                    // With too few resources, three extra steps come first: highlight confirm
                    // until the not-enough panel shows, press its buy button, then press yes on
                    // the buy popup.
                    if (!jPlayerProfile.PlayerResources.IsEnoughtForBuy(price))
                    {
                        var veilParams = VeilParams.GetVeilParamWithOffsets(0f, -0.1f, 0f, 0f);
                        var notEnoghtResourcesShow = AddWaitForPanelShowAction(typeof (Engine.UI.Views.NotEnoughtResourcesPanel.NotEnoughtResourcesPanel));
                        notEnoghtResourcesShow.SetHighlight(unlockPanel.ConfirmButton.gameObject);
                        var pressButtonByouAction = AddPressButtonAction(UIManager.GetPanel<Engine.UI.Views.NotEnoughtResourcesPanel.NotEnoughtResourcesPanel>().BuyButton, true, false, veilParams);
                        pressButtonByouAction.VeilParams = veilParams;
                        AddPressButtonAction(UIManager.GetPanel<BuyPopupView>().YesButton);
                    }

                    // The part is recorded when this unlock action activates, not when it
                    // completes.
                    var unlockSubSector = jInjectionBinder.GetInstance<TutorialActionUnlockSubSector>();
                    unlockSubSector.Init(unlockPanel.ConfirmButton.gameObject);
                    unlockSubSector.OnActivate += TrackCompletedActionsPart;
                    ActionsToDoList.Add(unlockSubSector);
                }
            }

            var cinemaView = FindCinema();
            var chooseTutorialAction = jInjectionBinder.GetInstance<TutorialActionChooseBuilding>();
            chooseTutorialAction.Init(cinemaView.gameObject);
            // Restricts the choice to the cinema's own object type, with only the cinema's
            // collider permitted while the others are disabled.
            chooseTutorialAction.MapObjectTypesNeedToChoose.Add(cinemaView.ObjectTypeId);
            chooseTutorialAction.SectorID = BusinessSectorsTypes.Town;
            chooseTutorialAction.DontDragToPosition = false;
            chooseTutorialAction.NeedDisableBuildingsColliders = true;
            chooseTutorialAction.PermittedColliderBuilding = cinemaView;
            // The camera target comes from GetProperPositionForBuilding for the cinema model, at
            // the shared CameraZoomValue.
            chooseTutorialAction.SetCamera(GetProperPositionForBuilding(cinemaView.MapObjectModel), CameraZoomValue);
            chooseTutorialAction.IsNeedToLockSwipe = true;
            ActionsToDoList.Add(chooseTutorialAction);

            ActionCompletedCallback();
        }

        #endregion
        #region PrivateMethods

        private GameObject FindQuestBuildingGameObject()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.Quests).gameObject;
        }

        /// <summary>
        /// Scans the Town map's locked subsectors and returns the view of the first one whose area
        /// contains the cinema. It logs a warning and returns null if none does.
        /// </summary>
        private LockedSubSectorView FindSubSectorView()
        {
            var townId = BusinessSectorExtensions.GetBusinessSectorId(BusinessSectorsTypes.Town);
            var townMap = jGameManager.GetMap(townId);
            CityMapView townMapView = jGameManager.GetMapView(townId);
            var cinema = townMap.FindMapObject(MapObjectintTypes.Cinema);

            for (int sectorIndex = 0; sectorIndex < townMap.SubSectors.LockedSectors.Count; sectorIndex++ )
            {
                var lockedSector = townMap.SubSectors.LockedSectors[sectorIndex];
                if (lockedSector.SubSector.IsObjectInArea(cinema))
                {
                    return townMapView.GetLockedSubSectorView(lockedSector.SubSector.Id);
                }
            }
            jDebug.LogWarning("SoftTutorialViewIntroLevel4: Could not find cinema locked area!!!");
            return null;
        }
        private MapObjectView FindCinema()
        {
            return FindMapObjectView(BusinessSectorsTypes.Town, MapObjectintTypes.Cinema);
        }

        #endregion
    }
}
