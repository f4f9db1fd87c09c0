using System.Collections.Generic;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;

namespace Assets.Scripts.Engine.BuildingSystem.CityMap
{
    /// <summary>
    /// The environment props of a city map (trees, bushes, stones laid on the free ground) by the map cells they stand on.
    /// A map object placed over a prop hides it; when the object leaves (moved or removed) the prop shows again, unless
    /// another map object or a road still stands on one of its cells.
    /// </summary>
    public class EnviromentPropsGrid
    {
        private readonly int _width;
        private readonly int _height;
        private readonly ICityGrid _cityGrid;
        private readonly RoadViewGrid _roadGrid;
        private readonly List<EnviromentPropsView>[,] _propsByCell;

        public EnviromentPropsGrid(int width, int height, ICityGrid cityGrid, RoadViewGrid roadGrid)
        {
            _width = width;
            _height = height;
            _cityGrid = cityGrid;
            _roadGrid = roadGrid;
            _propsByCell = new List<EnviromentPropsView>[width, height];
        }

        public void AddProp(EnviromentPropsView prop)
        {
            if (prop == null)
                return;

            int x, y, w, h;
            GetArea(prop, out x, out y, out w, out h);
            for (int i = x; i < x + w; i++)
            {
                for (int j = y; j < y + h; j++)
                {
                    if (!IsInside(i, j))
                        continue;

                    var props = _propsByCell[i, j] ?? (_propsByCell[i, j] = new List<EnviromentPropsView>());
                    if (!props.Contains(prop))
                        props.Add(prop);
                }
            }
        }

        /// <summary>
        /// Hides (active false) the props on the area of a map object that comes there, or shows (active true) the props
        /// of the area that the object leaves; <paramref name="mapObject"/> is that object, whose own cells don't keep a prop hidden.
        /// </summary>
        public void SetActiveProps(int x, int y, int width, int height, bool active, IMapObject mapObject)
        {
            var props = GetProps(x, y, AtLeastOne(width), AtLeastOne(height));
            if (props.Count == 0)
                return;

            HashSet<long> roadCells = active ? GetRoadCells(mapObject) : null;
            foreach (var prop in props)
            {
                prop.SetActive(active && !IsPropCovered(prop, mapObject, roadCells));
            }
        }

        private List<EnviromentPropsView> GetProps(int x, int y, int width, int height)
        {
            var result = new List<EnviromentPropsView>();
            for (int i = x; i < x + width; i++)
            {
                for (int j = y; j < y + height; j++)
                {
                    if (!IsInside(i, j) || _propsByCell[i, j] == null)
                        continue;

                    foreach (var prop in _propsByCell[i, j])
                    {
                        if (!result.Contains(prop))
                            result.Add(prop);
                    }
                }
            }
            return result;
        }

        private bool IsPropCovered(EnviromentPropsView prop, IMapObject leavingObject, HashSet<long> roadCells)
        {
            int x, y, w, h;
            GetArea(prop, out x, out y, out w, out h);
            for (int i = x; i < x + w; i++)
            {
                for (int j = y; j < y + h; j++)
                {
                    if (roadCells.Contains(CellKey(i, j)))
                        return true;

                    if (_cityGrid == null || !IsInside(i, j) || !_cityGrid.IsPositionCorrect(i, j))
                        continue;

                    var cell = _cityGrid[i, j];
                    if (cell != null && cell.Value != null && cell.Value != leavingObject)
                        return true;
                }
            }
            return false;
        }

        private HashSet<long> GetRoadCells(IMapObject leavingObject)
        {
            var cells = new HashSet<long>();
            if (_roadGrid == null)
                return cells;

            foreach (var road in _roadGrid.Roads)
            {
                if (road == null || (leavingObject != null && road.MapObjectModel == leavingObject))
                    continue;

                cells.Add(CellKey((int)road.MapObjectPosition.x, (int)road.MapObjectPosition.y));
            }
            return cells;
        }

        private static void GetArea(MapObjectView view, out int x, out int y, out int width, out int height)
        {
            x = (int)view.MapObjectPosition.x;
            y = (int)view.MapObjectPosition.y;
            width = AtLeastOne((int)view.Dimentions.x);
            height = AtLeastOne((int)view.Dimentions.y);
        }

        /// <summary>An object takes one cell at least.</summary>
        private static int AtLeastOne(int size)
        {
            return size < 1 ? 1 : size;
        }

        private bool IsInside(int x, int y)
        {
            return x >= 0 && y >= 0 && x < _width && y < _height;
        }

        private static long CellKey(int x, int y)
        {
            return ((long)x << 32) | (uint)y;
        }
    }
}
