/*
 * Widens a Vector2 to a Vector3 by keeping x and y and using z, which defaults to 0, as the third
 * component.
 */
using UnityEngine;

namespace AllaVex.GameLogic.Utilites
{
    public static class VectorExtensions
    {
        public static Vector3 ToVector3(this Vector2 pos, float z = 0)
        {
            return new Vector3(pos.x, pos.y, z);
        }
    }
}
