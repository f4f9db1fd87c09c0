/*
 * Turns an isometric box, built as an IsoCube from position and size, into three ranges. X and Y
 * come from its front-down and back-up corners, and H comes from its left-down and right-down
 * corners; IsometryUtils tests these ranges for overlap.
 */
using UnityEngine;

namespace AllaVex.Isometry
{
    public struct IsoHexagon
    {
        public readonly float XMin;
        public readonly float XMax;
        public readonly float YMin;
        public readonly float YMax;
        public readonly float HMin;
        public readonly float HMax;

        public IsoHexagon(Vector3 position, Vector3 size)
        {
            IsoCube cube = new IsoCube(position, size);
            XMin = cube.FrontDown.X;
            XMax = cube.BackUp.X;
            YMin = cube.FrontDown.Y;
            YMax = cube.BackUp.Y;
            HMin = cube.LeftDown.H;
            HMax = cube.RightDown.H;
        }
    }
}
