/*
 * Completes a tutorial step when the factory or mine behind MapObjectView has at least
 * TargetUnlockedSlotsCount available slots. The pre-check reads the building's type and compares
 * its AvailableSlotsCount. If the count falls short, Activate subscribes only the handler for that
 * building type, which repeats the comparison on each unlock signal. DoCompleteAction removes both
 * handlers, whichever was added, before passing to the base.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionUnlockSlots : TutorialAction
    {
        /// <summary>
        /// Inclusive threshold: with a target of 3, a building with 3 available slots already meets
        /// the step.
        /// </summary>
        public int TargetUnlockedSlotsCount;
    
        [Inject]
        public SignalFactorySlotUnlocked jSignalFactorySlotUnlocked { get; set; }
        
        [Inject]
        public SignalMineSlotUnlocked jSignalMineSlotUnlocked { get; set; }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;

        
            // Without a view there is no building to read, so an error is logged and the step is
            // reported incomplete.
            if (MapObjectView == null)
            {
                jDebug.LogError("You forgot to set MapObjectView of this TutorialActionUnlockSlots, be prepared for errors");
                return false;
            }
        
            switch (MapObjectView.MapObjectModel.MapObjectType)
            {
                case MapObjectintTypes.Factory:
                    // The type tag has chosen this case, so the model is cast to the matching
                    // factory interface.
                    var factory = (IFactoryObject) MapObjectView.MapObjectModel;
                    if (factory.AvailableSlotsCount >= TargetUnlockedSlotsCount)
                        return true;
                    break;
                case MapObjectintTypes.Mine:
                    var mine = (IMineObject) MapObjectView.MapObjectModel;
                    if (mine.AvailableSlotsCount >= TargetUnlockedSlotsCount)
                        return true;
                    break;
                // Any other building type never meets the pre-check.
                default:
                    jDebug.Log("Unexpected slots building o_O");
                    break;
            }

            return false;
        }

        public override void Activate()
        {
            base.Activate();

            if (MapObjectView == null)
            {
                jDebug.LogError("You forgot to set MapObjectView of this TutorialActionUnlockSlots, be prepared for errors");
            }
            else
            {
                // The same type switch as the pre-check picks which single signal to subscribe.
                switch (MapObjectView.MapObjectModel.MapObjectType)
                {
                    case MapObjectintTypes.Factory:
                        jSignalFactorySlotUnlocked.AddListener(OnFactorySlotUnlocked);
                        break;
                    case MapObjectintTypes.Mine:
                        jSignalMineSlotUnlocked.AddListener(OnMineSlotUnlocked);
                        break;
                    default:
                        jDebug.Log("Unexpected slots building o_O");
                        break;
                }
            }
        }

        /// <summary>
        /// The signal carries no building, so every mine unlock reads the stored model again,
        /// including unlocks on other mines.
        /// </summary>
        void OnMineSlotUnlocked()
        {
            var mine = (IMineObject) MapObjectView.MapObjectModel;
            if (mine.AvailableSlotsCount >= TargetUnlockedSlotsCount)
                DoCompleteAction();
        }

        void OnFactorySlotUnlocked()
        {
            var factory = (IFactoryObject) MapObjectView.MapObjectModel;
            if (factory.AvailableSlotsCount >= TargetUnlockedSlotsCount)
                DoCompleteAction();
        }

        /// <summary>
        /// Both handlers are removed because only the model's type decided which one was added.
        /// </summary>
        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalFactorySlotUnlocked.RemoveListener(OnFactorySlotUnlocked);
            jSignalMineSlotUnlocked.RemoveListener(OnMineSlotUnlocked);
            
            base.DoCompleteAction(isCancel);
        }
    }
}
