/*
 * Assigns draw depths to isometric objects. SortObjects clears every ObjectsBehind list, compares
 * each pair not flagged IgnoreDepthSort and records which object is behind which. A depth-first
 * pass then numbers each object after everything behind it, and SortObject is called on every
 * object. The IsVisited flags and ObjectsBehind lists are state shared between these passes. The
 * return value is the next unused depth.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.Isometry
{
    public static class IsometryUtils
    {
        public static int SortObjects<T>(IList<T> objects) where T : class, IIsometryObject
        {
            // With zero or one object, nothing is cleared or numbered, SortObject is not called,
            // and 0 is returned.
            if (objects.Count <= 1)
            {
                return 0;
            }

            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].ObjectsBehind.Clear();
            }

            for (int i = 0; i < objects.Count; i++)
            {
                T current = objects[i];
                if (current.IgnoreDepthSort)
                {
                    continue;
                }

                for (int j = i + 1; j < objects.Count; j++)
                {
                    T other = objects[j];
                    if (other.IgnoreDepthSort)
                    {
                        continue;
                    }

                    // A null result, meaning the hexagons do not overlap or no axis separates the
                    // boxes, records no ordering for the pair.
                    IIsometryObject front = GetFrontObject(current, other);
                    if (ReferenceEquals(front, current))
                    {
                        current.ObjectsBehind.Add(other);
                    }
                    else if (ReferenceEquals(front, other))
                    {
                        other.ObjectsBehind.Add(current);
                    }
                }

                // Only objects taking part in the sort have IsVisited reset; ignored objects keep
                // their previous flag.
                current.IsVisited = false;
            }

            int sortDepth = 0;
            for (int i = 0; i < objects.Count; i++)
            {
                T isometryObject = objects[i];
                if (isometryObject.IgnoreDepthSort)
                {
                    continue;
                }

                // Each object is numbered only after everything recorded behind it, so objects
                // further back get lower depths.
                SetObjectDepth(isometryObject, ref sortDepth);
            }

            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].SortObject();
            }

            return sortDepth;
        }

        private static void SetObjectDepth(IIsometryObject isometryObject, ref int sortDepth)
        {
            // The visited flag stops an object from being numbered twice and ends the walk around
            // cycles in the behind-graph.
            if (isometryObject.IsVisited)
            {
                return;
            }

            isometryObject.IsVisited = true;
            for (int i = 0; i < isometryObject.ObjectsBehind.Count; i++)
            {
                // Entries are set to null once handled, so a null entry ends the walk of this
                // list.
                if (isometryObject.ObjectsBehind[i] == null)
                {
                    break;
                }

                SetObjectDepth(isometryObject.ObjectsBehind[i], ref sortDepth);
                isometryObject.ObjectsBehind[i] = null;
            }

            if (!isometryObject.IgnoreDepthSort)
            {
                isometryObject.IsoDepth = sortDepth;
                // The depth advances by the average of the IsoSize x and y times sin 30° (0.5).
                // For IsoSize (3,5) that is 8·0.5·0.5 = 2. For (1,1) it is 0.25, which rounds to
                // 0, so the next object gets the same depth.
                sortDepth += Mathf.RoundToInt((isometryObject.IsoSize.x + isometryObject.IsoSize.y) * 0.5f * Mathf.Sin(Mathf.PI / 6f));
            }
        }

        private static IIsometryObject GetFrontObject(IIsometryObject first, IIsometryObject second)
        {
            if (DoObjectsOverlap(first, second))
            {
                IsoBox firstBox = first.IsoBox;
                IsoBox secondBox = second.IsoBox;

                // The first axis that separates the boxes decides, checked in the order X, Y, Z.
                // The box whose minimum lies at or beyond the other's maximum is the one behind,
                // so the other is returned as the front.
                if (firstBox.XMin >= secondBox.XMax)
                {
                    return second;
                }

                if (secondBox.XMin >= firstBox.XMax)
                {
                    return first;
                }

                if (firstBox.YMin >= secondBox.YMax)
                {
                    return second;
                }

                if (secondBox.YMin >= firstBox.YMax)
                {
                    return first;
                }

                if (firstBox.ZMin >= secondBox.ZMax)
                {
                    return second;
                }

                if (secondBox.ZMin >= firstBox.ZMax)
                {
                    return first;
                }
            }

            return null;
        }

        private static bool DoObjectsOverlap(IIsometryObject first, IIsometryObject second)
        {
            IsoHexagon firstHexagon = first.IsoHexagon;
            IsoHexagon secondHexagon = second.IsoHexagon;

            // Touching ranges count as separated, because each comparison uses >=. A strict gap on
            // any hexagon axis means no overlap.
            return !(firstHexagon.XMin >= secondHexagon.XMax) &&
                   !(secondHexagon.XMin >= firstHexagon.XMax) &&
                   !(firstHexagon.YMin >= secondHexagon.YMax) &&
                   !(secondHexagon.YMin >= firstHexagon.YMax) &&
                   !(firstHexagon.HMin >= secondHexagon.HMax || secondHexagon.HMin >= firstHexagon.HMax);
        }
    }
}
