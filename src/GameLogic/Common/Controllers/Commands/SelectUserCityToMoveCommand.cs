/*
 * Opens a map sector of the selected city through the game manager. The injected value is typed as
 * object and cast to IUserCity, and the sector id passed is the literal 1.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.Common.Controllers.Commands
{
    public class SelectUserCityToMoveCommand : Command
    {
        [Inject]
        public IGameManager Manager { get; set; }
        [Inject]
        public object selectedCity { get; set; }

        public override void Execute()
        {
            var city = selectedCity as IUserCity;
            Manager.LoadCurrentUserCityMapSector(city.Id, new Id<IBusinessSector>(1));
        }
    }
}
