/*
 * Runs the opening tutorial step that builds a road to the city hall. It registers this action
 * chain: a greeting replica, a two-second wait that frames the city hall and shows its attention
 * marker, a press on the road button, a press on the road-add button that marks the road span on
 * the map, drawing the road along RoadToCityHall, and a press on the confirm panel's build button.
 * The HUD and confirm panel are disabled immediately at setup, and single buttons are turned on as
 * each action needs them. The confirm press clears the markers, and its completion re-enables both
 * panels. GetAttention is shared by the two handlers that show and hide the city hall marker.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.FX;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using Object = UnityEngine.Object;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewBuildRoadForCityHall : HardTutorialView
    {
        [Inject] public SignalShowMapClouds jSignalShowMapClouds { get; set; }
        
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.BuildRoadForCityHall) return;
            
            base.OnTutorialStepStarted(stepType, onComplete);
            
            var hudView = UIManager.GetPanel<HudView>();
            
            // The HUD is disabled at setup time, not inside an OnActivate handler, so it is locked
            // from the start of the step until waitYes completes.
            hudView.SetButtonsAndTogglesEnabled(false);
            
            AddOnlyReplicAction("TUTORIAL_REPLIC_HELLO", ReplicCharacter.Girl, ReplicPosition.Left,
                CharacterExpression.LookAt, true);
            

            // The city hall is looked up once here only to aim the wait action's camera.
            // GetAttention repeats the lookup every time it runs.
            var cityHall= FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.CityHall, -9999);
            var addWaitForSecond = AddWaitForSecondsAction(2f);
            addWaitForSecond.SetCamera(GetProperPositionForBuilding(cityHall.MapObjectModel), 0.2f, 3f);
            // Shows the city hall's attention marker and its short popup if the building has one;
            // waitYes hides both again.
            addWaitForSecond.OnActivate += () =>
            {
                var attention = GetAttention();
                
                if (attention != null)
                {
                    attention.ShortPopup.gameObject.SetActive(true);
                    attention.gameObject.SetActive(true);
                }
            };   
            
            var pressRoadButton = AddPressButtonAction(hudView.ButtonRoad, true, false);
            pressRoadButton.VeilParams = new VeilParams {PointerMode = PointerMode.Tap};
            
            pressRoadButton.SetCamera(TutorialConst.StartCityCameraPos);
            pressRoadButton.IsNeedToLockSwipe = true;
            
            //анимация для нажатия дорог
            pressRoadButton.OnActivate += () =>
            {
                hudView.ButtonRoad.enabled = true;
                hudView.AnimationButtonRoad.enabled = true;
                hudView.GameObjectParticlesRoad.SetActive(true);
                hudView.GameObjectButtonRoad.SetActive(true);
            };
            pressRoadButton.OnComplete += () =>
            {
                // Turning ButtonRoadAdd on here lets the next action's button respond after the
                // HUD-wide disable.
                hudView.ButtonRoad.enabled = false;
                hudView.AnimationButtonRoad.enabled = false;
                hudView.GameObjectParticlesRoad.SetActive(false);

                hudView.ButtonRoadAdd.enabled = true;
            };

            pressRoadButton.SetReplic("TUTORIAL_REPLIC_BUILDING_ROADS", ReplicCharacter.Girl, ReplicPosition.Left,
                CharacterExpression.Attention);

            var pressAdd = AddPressButtonAction(hudView.ButtonRoadAdd, true, false);
            pressAdd.VeilParams = new VeilParams {PointerMode = PointerMode.Tap, OffsetMin = new UnityEngine.Vector2(-0.1f, -0.1f)};
            pressAdd.SetCamera(TutorialConst.StartCityCameraPos);
            
            // Marks the road span from the first to the last entry of RoadToCityHall. For example,
            // with five entries, from uses index 0 and to uses index 4, so the list must hold at
            // least one entry.
            pressAdd.OnComplete += () =>
            {
                hudView.ButtonRoadAdd.enabled = false;
                
                var from = GetWorldPostionFor(BusinessSectorsTypes.Town.GetBusinessSectorId(), TutorialConst.RoadToCityHall[0], Vector2F.one);
                var to = GetWorldPostionFor(BusinessSectorsTypes.Town.GetBusinessSectorId(),
                    TutorialConst.RoadToCityHall[TutorialConst.RoadToCityHall.Count - 1], Vector2F.one);

                jTutorialViewSharedControls.TutorialMapObjects.ShowRoadPlace(from, to);
            };
            pressAdd.IsNeedToLockSwipe = true;

            var buildRoad = AddBuildRoadAction(TutorialConst.RoadToCityHall, BusinessSectorsTypes.Town);
            buildRoad.SetCamera(TutorialConst.StartCityCameraPos);
            buildRoad.SetReplic("TUTORIAL_REPLIC_JUST_DRAW_ROAD", ReplicCharacter.Girl, ReplicPosition.RightBubbleUp,
                CharacterExpression.Idle);
            
            buildRoad.IsNeedToLockSwipe = true;

            var constractConfirm = UIManager.GetPanel<ConstractConfirmPanelView>();
            // The confirm panel is also locked at setup time; waitYes turns on only its build
            // button when it activates.
            constractConfirm.SetButtonsAndTogglesEnabled(false);  
                        
            var waitYes =  AddPressButtonAction(constractConfirm.BuildButton);
            waitYes.SetCamera(TutorialConst.StartCityCameraPos);
            // Clears the city hall attention marker and the road-place marker before the final
            // confirmation press.
            waitYes.OnActivate += () =>
            {
                var attention = GetAttention();
                if (attention != null)
                {
                    attention.ShortPopup.gameObject.SetActive(false);
                    attention.gameObject.SetActive(false);
                }

                jTutorialViewSharedControls.TutorialMapObjects.Hide();

                constractConfirm.BuildButton.enabled = true;
            };
            waitYes.OnComplete += () =>
            {
                constractConfirm.SetButtonsAndTogglesEnabled(true);  
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            ActionCompletedCallback();
        }


        /// <summary>
        /// Finds the city hall again and returns the attention view on its attention object, or
        /// null when it has none; both callers check for null before using the result.
        /// </summary>
        public BuildingStatesAttentionView GetAttention()
        {
            var cityHall = FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.CityHall, -9999)
                .GetAttentionGameObject();

            return cityHall != null ? cityHall.GetComponent<BuildingStatesAttentionView>() : null;
        }
    }
}
