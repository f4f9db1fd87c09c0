/*
 * Holds tutorial progress and checks player actions against it, keeping the step in the player
 * profile rather than in a field. The road, building and panel checks approve everything except
 * during specific steps. During those steps they allow only fixed TutorialConst positions or block
 * the warehouse panel. StepCompleted moves to the next enum value, announces the change at once
 * and announces completion once the server callback runs. JumpStep waits for the server before
 * changing the step and skips the round trip when the tutorial is already at the target.
 * CurrentTutorialView is set by whichever HardTutorialView last handled a step-started signal.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
   public class HardTutorial : IHardTutorial
   {
      [Inject]
      public IPlayerProfile jPlayerProfile { get; set; }

      [Inject]
      public IServerCommunicator jServerCommunicator { get; set; }
      
      [Inject]
      public IGameManager jGameManager { get; set; }

      [Inject]
      public IBuildSettings jBuildSettings { get; set; }

      [Inject]
      public SignalOnTutorialStepChanged jSignalOnTutorialStepChanged { get; set; }
      
      [Inject]
      public SignalOnTutorialStepCompleted jSignalOnTutorialStepCompleted { get; set; }

      public bool IsNeedToLockSwipe { get; set; }
      public HardTutorialView CurrentTutorialView { get; set; }

      /// <summary>
      /// Every read and write goes straight to the profile, so changes made elsewhere, such as by
      /// SkipTutorial, are seen here.
      /// </summary>
      public StepType CurrentStep 
      {
         get { return jPlayerProfile.TutorialStep; }
         set { jPlayerProfile.TutorialStep = value; }
      }

      public bool IsTutorialCompleted
      {
         // TutorialFinished and any later enum value both count as completed.
         get { return CurrentStep >= StepType.TutorialFinished; }
      }

      public bool IsRoadApprovedByTutorial(Vector2F position)
      {
         // Road placement is restricted only during the city-hall road step. There it is approved
         // only for positions contained in TutorialConst.RoadToCityHall.
         if(CurrentStep != StepType.BuildRoadForCityHall)
         {
            return true;
         }
         return TutorialConst.RoadToCityHall.Contains(position);

      }

      /// <summary>
      /// During MoveWarehouseToRoad, tapping a warehouse opens no panel while other object types
      /// still do. Every other step allows all panels.
      /// </summary>
      public bool IsPanelShowApprovedByTutorial(MapObjectView tapped)
      {
         switch (CurrentStep)
         {
            
            case StepType.MoveWarehouseToRoad:
            {
               return tapped.MapObjectModel.MapObjectType != MapObjectintTypes.Warehouse;
            }
         }
         return true;
      }

      
      /// <summary>
      /// Only the intX and intY components are compared. Steps not listed in the switch approve any
      /// position.
      /// </summary>
      public bool IsBuildingApprovedByTutorial(Vector2F position)
      {
         switch (CurrentStep)
         {
            case StepType.MoveWarehouseToRoad:
               return TutorialConst.WarehousePos.intX == position.intX && TutorialConst.WarehousePos.intY == position.intY;
            
            case StepType.BuildResidental:
            {
               return TutorialConst.ResidentalPos.intX == position.intX && TutorialConst.ResidentalPos.intY == position.intY;
            }

            case StepType.BuildSecondResidental:
            {
               return TutorialConst.Residental2Pos.intX == position.intX && TutorialConst.Residental2Pos.intY == position.intY;
            }

            case StepType.BuildThirdResidental:
            {
               return TutorialConst.Residental3Pos.intX == position.intX && TutorialConst.Residental3Pos.intY == position.intY;
            }

            case StepType.BuildHappinesBuilding:
            {
               return TutorialConst.ParkPos.intX == position.intX && TutorialConst.ParkPos.intY == position.intY;
            }

            case StepType.BuildMetalBarsFactory:
            {
               return TutorialConst.MetalBarsFactoryPos.intX == position.intX && TutorialConst.MetalBarsFactoryPos.intY == position.intY;
            }
         }
         return true;
      }

      public void StepCompleted(StepType stepType)
      {
         // Advances from the stored step, not from the stepType argument, to the next enum integer
         // value, so the step order depends on enum values being consecutive. The argument is used
         // only for the completion signal.
         CurrentStep = CurrentStep + 1;
         jSignalOnTutorialStepChanged.Dispatch(CurrentStep);
         // The completed signal fires from the server callback, so it always follows the
         // step-changed signal and fires only once the server responds.
         jServerCommunicator.StepCompleted(() =>
         {
            jSignalOnTutorialStepCompleted.Dispatch(stepType);
         });
      }

      public void JumpStep(StepType stepType, Action onJumped)
      {
         if(CurrentStep != stepType)
         {
            // Neither the step nor the changed signal is updated until the server callback runs.
            // onJumped is called after both.
            jServerCommunicator.JumpStep((int)stepType, () =>
            {
               CurrentStep = stepType;
               jSignalOnTutorialStepChanged.Dispatch(CurrentStep);
               onJumped();
            });
         }
         else
         {
            // Already at the target step: the callback runs at once, with no server call and no
            // step-changed signal.
            onJumped();
         }
      }
   }
}
