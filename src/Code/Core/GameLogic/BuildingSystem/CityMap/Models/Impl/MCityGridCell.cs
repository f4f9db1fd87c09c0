using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl
{
    /// <summary>
    /// Holds the object occupying this cell. Every cell of a multi-cell footprint points to the
    /// same object, and null means free.
    /// </summary>
    public class MCityGridCell : ICityGridCell
    {
        private IMapObject value;

        public MCityGridCell()
        {
        }

        /// <summary>
        /// Получает или даёт Объект карты, который размещен в данной ячейке игрового поля.
        /// </summary>
        public IMapObject Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public Assets.LanraRa.Utilities.Vector2F GlobalPosition { get; set; }
    }
}
