namespace Assets.Scripts.Engine.BuildingSystem.CityMap.Highlightings
{
    /// <summary>
    /// Интерфейс, который выполняет контроллер подсветки построек на карте.
    /// </summary>
    public interface IMapObjectsHighlightController
    {
        /// <summary>
        /// Управление подсветкой построек.
        /// </summary>
        /// <param name="isHighlighted">True - да, false - нет.</param>
        void SetBuildingsHighlightings(bool isHighlighted);
    }
}
