/*
 * Strange signal that delivers a loaded RestaurantConfig to its listeners.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data
{
    public class SignalOnRestaurantConfigLoaded : Signal<RestaurantConfig>
    {
    }
}
