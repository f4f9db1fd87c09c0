/*
 * Declares a StrangeIoC signal whose single payload is a LoadCityMapCommandData.
 */
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.StrangeIoC;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.GameManager.Controllers
{
    /// <summary>
    /// Listeners get the same data object the load commands read their request from and write their
    /// loaded maps into.
    /// </summary>
    public class SignalLoadCityMapSequence : Signal<LoadCityMapCommandData> { }
}
