/*
 * Completes a tutorial step when the player starts building any of the listed map object types.
 * The pre-check scans the business sector map and counts the step as done if an object of a listed
 * type is already on it. Otherwise Activate listens for the build-started signal, and
 * OnBuildStarted completes on the first object whose type is in the list. DoCompleteAction
 * unsubscribes before passing to the base.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    /// <summary>
    /// Complete this action at you start build of one of the specified building types
    /// </summary>
    public class TutorialActionStartBuildBuilding : TutorialAction
    { 
        [Inject] 
        public SignalOnBuildStared jSignalOnBuildStared { get; set; }

        /// <summary>
        /// An empty list makes the pre-check false and means no build start ever matches.
        /// </summary>
        public List<Id<IMapObjectType>> MapObjectTypesNeedToBuild = new List<Id<IMapObjectType>>();
    
        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;

        
            foreach (var check in MapObjectTypesNeedToBuild)
            {
                // Only the business sector map is searched. For example, with two listed types and
                // ten objects the loops make at most twenty comparisons and return at the first
                // hit.
                foreach (var obj in jGameManager.GetMap(SectorID.GetBusinessSectorId()).MapObjects)
                {
                    if (obj.ObjectTypeID == check)
                        return true;
                }
            }
        
            return false;
        }

    
        public override void Activate()
        {
            base.Activate();
        
            jSignalOnBuildStared.RemoveListener(OnBuildStarted);
            jSignalOnBuildStared.AddListener(OnBuildStarted);
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalOnBuildStared.RemoveListener(OnBuildStarted);
            base.DoCompleteAction(isCancel);
        }

        void OnBuildStarted(IMapObject obj)
        {
            if (MapObjectTypesNeedToBuild.Contains(obj.ObjectTypeID))
                DoCompleteAction();
        }
    
    
    }
}
