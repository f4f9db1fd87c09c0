/*
 * Holds the city map as a Width by Height grid of cells, each cell referencing the map object that
 * covers it. Multi-cell objects are written into every cell of their rectangle, and each write or
 * clear sends a cell-change signal with the affected range. AreaIsFree and IsPositionCorrect are
 * the checks used before placing. SetMapObject, MoveMapObject and RemoveMapObject change occupancy
 * and throw when cells are already busy or empty. Cells are created only once injection has
 * finished, and they are recreated whenever Width or Height changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.GeneratedTileMap;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.GameLogic.BuildingSystem.CityMap.Controllers.Signals;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.injector.api;


namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl
{
    public class MCityGrid : ICityGrid
    {
        /// <summary>
        /// Stays false until PostConstruct, so size setters used during injection do not try to
        /// build cells before the binder exists.
        /// </summary>
        private bool isPostConstruct;

        public MCityGrid()
        {
            _width = 0;
            _height = 0;
            _tileSize = 1;
        }

        public MCityGrid(int width, int height, float tileSize)
        {
            _width = width;
            _height = height;
            _tileSize = tileSize;
        }

        #region Поля

        [Inject] public IInjectionBinder injectionBinder { get; set; }
        [Inject] public SignalOnMapCellChanged OnMapCellChangedSignal { get; set; }
        [Inject] public SignalOnMapCellsChanged OnMapCellsSignal { get; set; }

        public ICityMap CityMap { get; set; }

        private int _width;
        private int _height;
        private float _tileSize;

        public Vector2F Dimensions
        {
            get { return new Vector2F(Width, Height); }
        }

        public int Width
        {
            get { return _width; }
            // Assigning a size discards every existing cell and its contents and builds a fresh
            // empty grid.
            set
            {
                _width = value;
                CreateNewGrid();
            }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                _height = value;
                CreateNewGrid();
            }
        }

        public float TileSize
        {
            get { return _tileSize; }
            set { _tileSize = value; }
        }

        /// <summary>
        /// Получает или даёт Список ячеек карты для записи в модель данных.
        /// </summary>
        public List<List<ICityGridCell>> CityGridCells { get; set; }

        public List<ICityGridCell> this[int index]
        {
            get { return CityGridCells[index]; }
            set { CityGridCells[index] = value; }
        }

        /// <summary>
        /// Cells are stored as a list per X column, so the first index is X and the second is Y.
        /// </summary>
        public ICityGridCell this[int index1, int index2]
        {
            get { return CityGridCells[index1][index2]; }
            set { CityGridCells[index1][index2] = value; }
        }


        [PostConstruct]
        public void PostConstructMCityGrid()
        {
            isPostConstruct = true;
            CreateNewGrid();
        }

        #endregion

        #region Методы

        public IMapObject GetMapObject(Vector2F position)
        {
            return this[position.intX, position.intY].Value;
        }

        /// <summary>
        /// Создаёт новый массив ячеек игрового поля
        /// </summary>
        private void CreateNewGrid()
        {
            if (isPostConstruct)
            {
                CityGridCells = new List<List<ICityGridCell>>();
                for (int i = 0; i < Width; i++)
                {
                    var list = new List<ICityGridCell>();
                    for (int j = 0; j < Height; j++)
                    {
                        var cell = injectionBinder.GetInstance<ICityGridCell>();
                        // A cell's GlobalPosition is its index times the tile size, e.g. cell
                        // (3,4) with tile size 2 is at (6,8).
                        cell.GlobalPosition = new Vector2F(i * _tileSize, j * _tileSize);
                        list.Add(cell);
                    }
                    CityGridCells.Add(list);
                }
            }
        }



        /// <summary>
        /// В заданной ячейке карты размещает объект карты.
        /// </summary>
        /// <param name="position">Позиция ячейки карты.</param>
        /// <param name="mapObject">Объект карты для установки его в ячейке.</param>
        /// <returns>Возвращает флаг успешности операции.</returns>
        public bool SetMapObject(Vector2F position, IMapObject mapObject)
        {
            // The object covers the cells from position up to, but not including, position +
            // Dimensions.
            var start = position; 
            var end = start + mapObject.Dimensions;
            var result = true;
            for (int x = start.intX; x < end.intX; x++)
            {
                for (int y = start.intY; y < end.intY; y++)
                {
                    // A cell blocks placement only if it lies inside the grid and holds a
                    // different object. Out-of-range cells are skipped, so a rectangle hanging off
                    // the edge is written only where it fits.
                    if (IsPositionCorrect(x, y) && this[x, y].Value != null && this[x, y].Value != mapObject)
                    {
                        result = false;
                        break;
                    }
                }
            }

            if (result)
            {
                for (int x = start.intX; x < end.intX; x++)
                    for (int y = start.intY; y < end.intY; y++)
                    {
                        if (IsPositionCorrect(x, y))
                            this[x, y].Value = mapObject;
                    }

                // Reports the whole rectangle as closed with one signal, including any parts
                // outside the grid.
                OnMapCellsSignal.Dispatch(start, end, CellTileType.Closed, new ObjectFromSignal<ICityMap>(CityMap));

                mapObject.MapPosition = position;
            }
            else
            {
                // A conflict throws rather than returning false, so any call that returns yields
                // true.
                throw new Exception("Cell :" + position.intX + " " + position.intY + "is currently busy!");
            }
            return result;
        }

        /// <summary>
        /// Перемещает объект карты в новую заданную ячейку карты.
        /// </summary>
        /// <param name="oldPosition">Позиция старой ячейки карты.</param>
        /// <param name="newPosition">Позиция новой ячейки карты.</param>
        /// <param name="mapObject">Перемещаемое объект карты.</param>
        /// <returns>Возвращает флаг успешности операции.</returns>
        public bool MoveMapObject(Vector2F oldPosition, Vector2F newPosition, IMapObject mapObject)
        {
            // Checks the target rectangle the same way SetMapObject does. The flag below is true
            // when the target holds no other object.
            var start = newPosition;
            var end = start + mapObject.Dimensions;
            bool isObjectAlreadyThere = true;
            for (int x = start.intX; x < end.intX; x++)
            {
                for (int y = start.intY; y < end.intY; y++)
                {
                    if (IsPositionCorrect(x, y) && this[x, y].Value != null && this[x, y].Value != mapObject)
                    {
                        isObjectAlreadyThere = false;
                        break;
                    }
                }
            }

            if (isObjectAlreadyThere)
            {
                // Clears the old footprint and signals it free before writing the new one, so
                // overlapping old and new rectangles end up correctly occupied.
                var start2 = oldPosition;
                var end2 = start2 + mapObject.Dimensions;
                for (int x = start2.intX; x < end2.intX; x++)
                    for (int y = start2.intY; y < end2.intY; y++)
                    {
                        if(IsPositionCorrect(x,y))
                            this[x, y].Value = null;
                    }

                OnMapCellsSignal.Dispatch(start2, end2, CellTileType.Free,
                    new ObjectFromSignal<ICityMap>(CityMap));

                SetMapObject(newPosition, mapObject);
            }
            else
            {
                // When the target is blocked, the object is written back into its old cells and
                // false is returned.
                SetMapObject(oldPosition, mapObject);
            }

            return isObjectAlreadyThere;
        }


        /// <summary>
        /// Any cell of an object can be given: the whole footprint comes from the object's own
        /// MapPosition and Dimensions, not from the given cell. An empty cell throws.
        /// </summary>
        public void RemoveMapObject(Vector2F position)
        {
            if (this[position.intX, position.intY].Value != null)
            {
                var start = this[position.intX, position.intY].Value.MapPosition;
                var end = start + this[position.intX, position.intY].Value.Dimensions;
                for (int x = start.intX; x < end.intX; x++)
                    for (int y = start.intY; y < end.intY; y++)
                    {
                        if (IsPositionCorrect(x, y))
                            this[x, y].Value = null;
                    }

                OnMapCellsSignal.Dispatch(start, end, CellTileType.Free,new ObjectFromSignal<ICityMap>(CityMap));
            }
            else
            {
                throw new Exception("Cell :" + position.intX + " " + position.intY + "is currently empty!");
            }
        }

        /// <summary>
        /// Очищает ячейки игрового поля
        /// </summary>
        public void ClearGrid()
        {
            // Empties every cell without sending cell-change signals.
            foreach (var row in CityGridCells)
            {
                foreach (var cell in row)
                {
                    cell.Value = null;
                }
            }
        }

        public bool IsPositionCorrect(int x, int y)
        {
            // A zero-sized grid is treated as an error rather than as every position being out of
            // range.
            if (Width == 0 || Height == 0)
                throw new Exception("something is wrong with bounds of " + GetType().Name + "! " + Width + "," + Height);
            if (x < 0 || y < 0)
                return false;
            if (x >= Width || y >= Height)
                return false;
            return true;
        }

        /// <summary>
        /// Проверяет область на свободу и наполненность. 
        /// </summary>
        /// <param name="position">позиция в которую нужно установить объект</param>
        /// <param name="dimentions">размерность объекта</param>
        /// <param name="ignoreObjects">коллекция объектов при проверке на свободу которых нужно игнорировать,мы всё ещё проверяем на наполненость.</param>
        /// <param name="ignoreLockedSectors">Игнорирует проверку заблокированности сектора</param>
        public bool AreaIsFree(Vector2F position, Vector2F dimentions, List<IMapObject> ignoreObjects = null, bool ignoreLockedSectors = false)
        {
            var start2 = position;
            var end2 = start2 + dimentions;
            var result = true;
            // Both corners must be inside the grid. For position (5,5) and dimensions (3,2), the
            // last cell checked is (7,6).
            if (!IsPositionCorrect(start2.intX, start2.intY) || !IsPositionCorrect(end2.intX - 1, end2.intY - 1))
            {
                return false;
            }
            // Unless told otherwise, any overlap with a locked sub-sector makes the area
            // unavailable, even if its cells are empty.
            if (!ignoreLockedSectors && CityMap.SubSectors.LockedSectors.Any(s => s.SubSector.IsRectangleInArea(position.intX, position.intY, dimentions.intX, dimentions.intY)))
            {
                return false;
            }
            for (int x = start2.intX; x < end2.intX; x++)
            {
                for (int y = start2.intY; y < end2.intY; y++)
                {
                    // An occupied cell is allowed only when its object is in ignoreObjects; with
                    // no list, any occupied cell fails the check.
                    if (this[x, y].Value != null)
                    {
                        if (ignoreObjects != null)
                        {
                            if (!ignoreObjects.Contains(this[x, y].Value))
                            {
                                result = false;
                                break;
                            }
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
