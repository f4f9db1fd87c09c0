/*
 * Global-sector road building. A tap on it only runs the shared camera and repair behaviour, and
 * repairing it dispatches the signal that removes map clouds from the heavy industry sector.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using UnityEngine;
using AllaVex.GameLogic.FX;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;

namespace AllaVex.Engine.BuildingSystem.GlobalCityMap
{
    public class IntercityRoadView : AGlobalCityBuildingView
    {
        public IntercityRoadView()
        {
        }

        [Inject]
        public SignalRemoveMapClouds SignalRemoveMapClouds { get; set; }

        [Inject]
        public SignalLaunchSoftTutorial jSignalLaunchSoftTutorial { get; set; }

        /// <summary>
        /// Called by the map mediator when a repair arrives for this view's object type.
        /// </summary>
        public override void OnMapObjectBuildingRepaired()
        {
            base.OnMapObjectBuildingRepaired();
            SignalRemoveMapClouds.Dispatch(BusinessSectorsTypes.HeavyIndustry);

        }

        protected override void OnBuildingTap()
        {
        }
    }
}
