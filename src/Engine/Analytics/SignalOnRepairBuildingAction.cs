using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок починил (открыл) постройку, отдав нужные продукты (для аналитики).
    public class SignalOnRepairBuildingAction : Signal<IMapBuilding>
    {
    }
}
