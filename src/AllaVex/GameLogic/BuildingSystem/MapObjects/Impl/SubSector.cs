/*
 * Describes rectangular sub-sectors of a city map, read from JSON with an integer grid position, a
 * size, a price and a flag saying whether the player may unlock the sub-sector. SubSector answers
 * hit tests. A half-open point test underlies the rectangle test, and the rectangle test underlies
 * the map-object test. CityLockedSectors walks the map's locked sub-sectors and sets IsCanUnlock
 * on each one by probing the cells just outside its edges with the same point test. It therefore
 * has to run after the sectors and the map size are loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using UnityEngine;

using Assets.LanraRa.Utilities;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Impl
{
    public class SubSector : ISubSector
    {
        [JsonProperty("id")]
        public Id<ISubSector> Id { get; set; }

        [JsonProperty("bss_id")]
        public Id<IBusinessSector> BusinessSectorId { get; set; }

        [JsonProperty("x")]
        public int X { get; set; }

        [JsonProperty("y")]
        public int Y { get; set; }

        [JsonProperty("width")]
        public int Width { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }

        [JsonProperty("cost")]
        public Price Price { get; set; }



        /// <summary>
        /// Set by OrderSubSectors; it has no JsonProperty name of its own.
        /// </summary>
        public bool IsCanUnlock { get; set; }

        private Vector2F _mapPosition;

        public Vector2F MapPosition
        {
            get
            {
                // Lazily caches the grid corner. A zero vector counts as unset, so assigning zero
                // makes the next read rebuild the value from X and Y.
                return _mapPosition = _mapPosition != Vector2F.zero ? _mapPosition : new Vector2F(X, Y);
            }
            set { _mapPosition = value; }
        }

        private Vector2F _mapCenterPosition;

        public Vector2F MapPositionCenter
        {
            get
            {
                // Caches the middle of the rectangle. For X=2, Y=4, Width=3, Height=2 it yields
                // (3.5, 5); zero again means unset.
                return _mapCenterPosition = _mapCenterPosition != Vector2F.zero
                    ? _mapCenterPosition
                    : new Vector2F(X + Width*0.5F, Y + Height*0.5F);
            }
            set { _mapCenterPosition = value; }
        }

        private Vector2F _dimensions;

        public Vector2F Dimensions
        {
            get
            {
                return _dimensions = _dimensions != Vector2F.zero ? _dimensions : new Vector2F(Width, Height);
            }
            set { _dimensions = value; }
        }

        public bool IsPointInArea(int x, int y)
        {
            // Half-open bounds: with X=2 and Width=3, columns 2, 3 and 4 match and column 5 does
            // not.
            return (x >= X && x < X + Width && y >= Y && y < Y + Height);
        }

        /// <summary>
        /// Only the cells along the four edges of the given rectangle are tested, one point test
        /// each, so the cost grows with its perimeter rather than its area.
        /// </summary>
        public bool IsRectangleInArea(int x, int y, int width, int height)
        {
            // looking for cross border
            for (int _x = x; _x < x + width; _x++)
            {
                // true when intersection
                if (IsPointInArea(_x, y)) return true;
                // Bottom edge row; for a height of 1 this repeats the top-row test.
                if (IsPointInArea(_x, y + height - 1)) return true;
            }

            for (int _y = y; _y < y + height; _y++)
            {
                if (IsPointInArea(x, _y)) return true;
                if (IsPointInArea(x + width - 1, _y)) return true;
            }

            // Reached when no edge cell lies in this sector, or when the width or height is zero
            // or less so neither loop runs.
            return false;
        }

        public bool IsObjectInArea(IMapObject mapObject)
        {
            // Uses the object's integer grid position and size as the rectangle.
            return IsRectangleInArea(mapObject.MapPosition.intX,
                mapObject.MapPosition.intY,
                mapObject.Dimensions.intX,
                mapObject.Dimensions.intY);
        }


    }

    /// <summary>
    /// One locked entry, pairing a city and a business sector with its sub-sector geometry.
    /// </summary>
    public class LockedSector
    {
        [JsonProperty("city_id")]
        public Id<IUserCity> CityId { get; set; }

        [JsonProperty("bss_id")]
        public Id<IBusinessSector> BusinessSectorId { get; set; }

        [JsonProperty("map_sub_sector")]
        public SubSector SubSector { get; set; }
    }

    public class CityLockedSectors
    {

        [JsonProperty("locked_sectors")]
        public List<LockedSector> LockedSectors { get; set; }

        /// <summary>
        /// A sector is marked unlockable when at least one cell directly above, below, left or
        /// right of its edges lies in no locked sub-sector. Map edges never count as open. Example
        /// on a 10x10 map: a 5x5 sector at 0,0 skips the top row because Y is 0, then probes row 5.
        /// If cell (0,5) is in no locked sector, the sector is marked unlockable and the side scan
        /// is skipped.
        /// </summary>
        public void OrderSubSectors(ICityMap map)
        {
            // The list processed comes from the map, not from this object's LockedSectors field.
            CityLockedSectors lockedSectors = map.SubSectors;

            if (lockedSectors.LockedSectors.Count == 0) {
                return;
            }
            // With one or two locked sectors, every one is unlockable and no geometry check runs.
            if (lockedSectors.LockedSectors.Count < 3) {
                foreach (LockedSector l in lockedSectors.LockedSectors) {
                    l.SubSector.IsCanUnlock = true;
                }
                return;
            }
            for (int i = 0; i < lockedSectors.LockedSectors.Count; i++)
            {
                // Starts true, so a sector at Y 0 with no row above still counts as enclosed on
                // that side; each later test overwrites it.
                bool isNeighbour = true;
                SubSector currentSector = lockedSectors.LockedSectors[i].SubSector;
                
                #region IterationOverTopAndBottomLine;
                for (int x = currentSector.X; x < currentSector.X + currentSector.Width; ++x)
                {
                    if (currentSector.Y > 0)
                    {
                        // Cell just above this column. Every Any call scans the whole locked list,
                        // so the pass costs roughly perimeter times list size.
                        isNeighbour = lockedSectors.LockedSectors.Any(ss => ss.SubSector.IsPointInArea(x, currentSector.Y - 1));
                    }

                    // A sector touching the bottom edge of the map has no row below, so only the
                    // result for the cell above decides this column.
                    if (currentSector.Y + currentSector.Height == map.MapSize.Height)
                    {
                        if (isNeighbour) continue;
                        break;
                    }

                    if (isNeighbour)
                    {
                        // Cell just below; tested only while the cell above is locked.
                        isNeighbour = lockedSectors.LockedSectors.Any(ss => ss.SubSector.IsPointInArea(x, currentSector.Y + currentSector.Height));
                    }

                    if (!isNeighbour)
                    {
                        // The first open cell ends the scan, since one is enough.
                        break;
                    }
                }

                #endregion

                // An open cell above or below already makes the sector unlockable, so the side
                // scan is skipped.
                if (!isNeighbour)
                {
                    currentSector.IsCanUnlock = true;
                    continue;
                }
                #region IterationOverLeftAndRightLines

                for (int y = currentSector.Y; y < currentSector.Y + currentSector.Height; ++y)
                {
                    // At X 0 there is no column to the left, and the flag keeps the true value
                    // left by the top and bottom pass.
                    if (currentSector.X > 0)
                    {
                        isNeighbour = lockedSectors.LockedSectors.Any(ss => ss.SubSector.IsPointInArea(currentSector.X - 1, y));
                    }

                    // Right map edge, handled the same way as the bottom edge.
                    if (currentSector.X + currentSector.Width == map.MapSize.Width)
                    {
                        if (isNeighbour) continue;
                        break;
                    }

                    if (isNeighbour)
                    {
                        isNeighbour = lockedSectors.LockedSectors.Any(ss => ss.SubSector.IsPointInArea(currentSector.X + currentSector.Width, y));
                    }

                    if (!isNeighbour)
                    {
                        break;
                    }
                }

                #endregion

                // Still true here means every probed cell was locked, so the sector stays locked.
                currentSector.IsCanUnlock = !isNeighbour;               

                
            }
        }
    }


}
