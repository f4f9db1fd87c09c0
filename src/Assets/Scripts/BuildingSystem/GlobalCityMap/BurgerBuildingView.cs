/*
 * Global-sector restaurant building; a tap on it while unlocked dispatches the signal that opens
 * the restaurant panel.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Restaurant;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.GlobalCityMap
{
    public class BurgerBuildingView : AGlobalCityBuildingView
    {
        public BurgerBuildingView()
        {
        }

        [Inject]
        public SignalShowRestaurantPanel jSignalShowRestaurantPanel { get; set; }

        /// <summary>
        /// Reached only for unlocked buildings; the base class handles the camera move and the
        /// locked case.
        /// </summary>
        protected override void OnBuildingTap()
        {
            jSignalShowRestaurantPanel.Dispatch();
        }
    }
}
