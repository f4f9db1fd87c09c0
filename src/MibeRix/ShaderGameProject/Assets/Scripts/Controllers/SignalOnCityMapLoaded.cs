/*
 * Signal carrying a player id, a user city and one city map together as a single three-argument
 * event.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.GameManager.Controllers
{
    public class SignalOnCityMapLoaded : Signal<Id<IPlayerProfile>, IUserCity, ICityMap> { }
}
