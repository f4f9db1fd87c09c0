using UnityEngine;

namespace AllaVex.Isometry
{
    // The corners of an object's box as seen on the isometric screen. A map point (x, y, height z) is seen at
    // iso x = x + z, iso y = y + z and at the horizontal screen position h = (x - y) * sqrt(3) / 2; IsoHexagon takes
    // the bounds of the object's outline on the screen from these corners.
    public struct IsoCube
    {
        public readonly Point FrontDown;
        public readonly Point LeftDown;
        public readonly Point RightDown;
        public readonly Point BackUp;

        public IsoCube(Vector3 position, Vector3 size)
        {
            FrontDown = new Point(position.x, position.y, position.z);
            LeftDown = new Point(position.x, position.y + size.y, position.z);
            RightDown = new Point(position.x + size.x, position.y, position.z);
            BackUp = new Point(position.x + size.x, position.y + size.y, position.z + size.z);
        }

        public struct Point
        {
            private static readonly float HalfSqrt3 = Mathf.Sqrt(3f) / 2f;

            public readonly float X;
            public readonly float Y;
            public readonly float H;

            public Point(float x, float y, float z)
            {
                X = x + z;
                Y = y + z;
                H = (X - Y) * HalfSqrt3;
            }
        }
    }
}
