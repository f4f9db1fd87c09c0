using UnityEngine;

namespace AllaVex.Isometry
{
    // The axis-aligned box that an object takes on the isometric grid: from its position (x, y on the map, z the height)
    // along its size. IsometryUtils compares the boxes of two overlapping objects to find which one stands in front.
    public struct IsoBox
    {
        public readonly float XMin;
        public readonly float XMax;
        public readonly float YMin;
        public readonly float YMax;
        public readonly float ZMin;
        public readonly float ZMax;

        public IsoBox(Vector3 position, Vector3 size)
        {
            XMin = position.x;
            XMax = position.x + size.x;
            YMin = position.y;
            YMax = position.y + size.y;
            ZMin = position.z;
            ZMax = position.z + size.z;
        }
    }
}
