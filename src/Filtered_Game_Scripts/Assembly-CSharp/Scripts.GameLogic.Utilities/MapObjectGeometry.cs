using UnityEngine;

namespace AllaVex.GameLogic.Utilities
{
    public class MapObjectGeometry
    {
        #region Public statics

        /// <summary>
        /// Формула для определения позиции MapObject объекта в мире, принимает три параметра,
        /// (местная)позиция в мире, высота і ширина карты
        /// </summary>
        public static float GetMapObjectPosY(Vector3 position, int mapHeight, int mapWidth)
        {
            // Half the summed distance to the far edges, rounded half to even. With map 10×10 and
            // position x 4, z 6: (6 + 4) / 2 = 5.
            return Mathf.Round(((mapHeight - position.x) + (mapWidth - position.z)) / 2.0f);
        }
        
        public static float GetMapObjectPosY(Vector2 isoPosition, int mapHeight, int mapWidth)
        {
            return Mathf.Round(((mapHeight - isoPosition.x) + (mapWidth - isoPosition.y)) / 2.0f);
        }
        
        /// <summary>
        /// Формула для определения рендер-кью(порядка рендера)
        /// MapObject объекта, принимает три параметра:
        /// Позиция в мире, высота и ширина карты
        /// </summary>
        public static int GetMapObjectRenderQue(Vector2 position, int mapHeight, int mapWidth)
        {
            // Equals 2050 + round(mapHeight - x + mapWidth - y). With map 10×10 and position (4,6)
            // this is 2060, so objects nearer the origin get higher values.
            return 2050 + Mathf.RoundToInt((mapHeight * 2 - position.x * 2 + (mapWidth*2 - position.y * 2)) / 2.0f);
        }

        public static float GetHeightOffset(float height, float cameraDegrees)
        {
            // Converts degrees to radians. The tangent of the complementary angle times height
            // gives the ground offset, and the result is that offset divided by √2. At 45° and
            // height 2: 2 / √2 ≈ 1.414.
            float catet = Mathf.Tan((Mathf.PI / 180) * (90 - cameraDegrees)) * height;
            return Mathf.Sqrt(Mathf.Pow(catet, 2) / 2);
        }
        #endregion
    }
}
