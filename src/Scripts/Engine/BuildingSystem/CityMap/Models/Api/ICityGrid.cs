/*
 * Tile grid behind a city map: Width by Height cells of TileSize, held as nested lists. Each cell
 * holds one map object reference, and the grid offers get, set, move, remove and area-free checks
 * by position.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api
{
	 public interface ICityGrid
    {
        ICityMap CityMap { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        float TileSize { get; set; }

        List<List<ICityGridCell>> CityGridCells { get; set; }

        Vector2F Dimensions { get; }

        List<ICityGridCell> this[int index] { get; set; }
        /// <summary>
        /// The two-index form reaches a single cell, while the single-index form returns a whole
        /// inner list.
        /// </summary>
        ICityGridCell this[int index1, int index2] { get; set; }

        IMapObject GetMapObject(Vector2F position);
        /// <summary>
        /// Set and Move return bool, so callers have to check whether the placement succeeded.
        /// </summary>
        bool SetMapObject(Vector2F position, IMapObject mapObject);
        bool MoveMapObject(Vector2F oldPosition, Vector2F newPosition, IMapObject mapObject);
        void RemoveMapObject(Vector2F position);
        void ClearGrid();
        bool IsPositionCorrect(int x, int y);
        /// <summary>
        /// ignoreObjects leaves the given objects out of the occupancy check and defaults to null;
        /// ignoreLockedSectors defaults to false.
        /// </summary>
        bool AreaIsFree(Vector2F position, Vector2F dimentions, List<IMapObject> ignoreObjects = null, bool ignoreLockedSectors = false);
    }
}
