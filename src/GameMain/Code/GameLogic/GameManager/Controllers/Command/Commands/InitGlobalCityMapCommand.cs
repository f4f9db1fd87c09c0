/*
 * Initialises the global city map from the loaded data with the player profile id, the user city
 * and the Global sector id, then attaches it to the current user city. It runs synchronously
 * without Retain, so the sequence moves on at once. jGameManager.CurrentUserCity must already be
 * set.
 */
using strange.extensions.command.impl;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

namespace AllaVex.GameLogic.GameManager.Controllers
{

    public class InitGlobalCityMapCommand : Command
    {
        //---------------------------------------------------------------
        // Public Properties
        //---------------------------------------------------------------
        [Inject]
        public LoadCityMapCommandData jCommandInData { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        public override void Execute()
        {
            IGlobalCityMap globalCityMap = jCommandInData.GlobalCityMap;

            globalCityMap.Init(jCommandInData.PlayerProfileId, jCommandInData.UserCity, BusinessSectorsTypes.Global.GetBusinessSectorId());

            jGameManager.CurrentUserCity.GlobalCityMap = globalCityMap;
        }
    }

}
