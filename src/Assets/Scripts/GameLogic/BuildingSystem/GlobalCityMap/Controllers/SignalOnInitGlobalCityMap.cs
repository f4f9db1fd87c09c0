/*
 * A StrangeIoC signal that hands out the global city map model after its Init has indexed the map
 * objects.
 */
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Controllers
{
    public class SignalOnInitGlobalCityMap : Signal<IGlobalCityMap>
    {
        
    }
}
