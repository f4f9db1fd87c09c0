using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant
{
    /// <summary>
    /// Loads the restaurant's config (game time, energy, modes, ingredients) into the restaurant and tells the
    /// restaurant panel (<see cref="SignalOnRestaurantConfigLoaded"/>), which lays out its ingredients by it.
    /// </summary>
    public class LoadRestaurantConfigCommand : Command
    {
        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public IRestaurant jRestaurant { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject]
        public SignalOnRestaurantConfigLoaded jSignalOnRestaurantConfigLoaded { get; set; }

        public override void Execute()
        {
            jDebug.LogCommandRetrainRelease(nameof(LoadRestaurantConfigCommand), true);
            Retain();

            jServerCommunicator.LoadRestaurantConfig(delegate(RestaurantConfig config)
            {
                jRestaurant.RestaurantConfig = config;
                jSignalOnRestaurantConfigLoaded.Dispatch(config);
                jDebug.LogCommandRetrainRelease(nameof(LoadRestaurantConfigCommand), false);
                Release();
            });
        }
    }
}
