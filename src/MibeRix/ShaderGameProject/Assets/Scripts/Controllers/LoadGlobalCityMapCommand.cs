/*
 * Fetches the global city map for the requested city and player and stores it in the shared
 * LoadCityMapCommandData. The sector id passed comes from BusinessSectorExtensions for the Global
 * sector type. Retain keeps the command running past Execute. The server callback stores the map
 * and then releases the command.
 */
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.StrangeIoC;
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.GameManager.Controllers
{
    public class LoadGlobalCityMapCommand : Command
    {
        [Inject] public LoadCityMapCommandData jCommandInData { get; set; }
        [Inject] public IServerCommunicator jServerCommunicator { get; set; }

        public override void Execute()
        {
            Retain();
            
            jServerCommunicator.LoadGlobalCityMap(jCommandInData.UserCity, jCommandInData.PlayerProfileId,
                BusinessSectorExtensions.GetBusinessSectorId(BusinessSectorsTypes.Global), OnLoadGlobalCityMap);
        }

        private void OnLoadGlobalCityMap(IGlobalCityMap globalCityMap)
        {
            // The map is stored before Release, so anything that runs after this command finishes
            // sees GlobalCityMap set.
            jCommandInData.GlobalCityMap = globalCityMap;
            Release();
        }
    }
}
