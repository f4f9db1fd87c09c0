/*
 * Base MonoBehaviour for tutorial markers on the map. Subclasses position and reveal the
 * serialized root object and transform and draw with the shared border and area colors. Hide only
 * deactivates the root and leaves meshes and positions as they are.
 */
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class BaseTutorialMapObject : MonoBehaviour
    {
        public static readonly Color ColorBorder = Color.yellow;
        /// <summary>
        /// Multiplying a Color by a float scales every channel, alpha included, so the area is a
        /// dimmer yellow at 0.4 alpha.
        /// </summary>
        public static readonly Color ColorArea = ColorBorder * 0.4f;

        [SerializeField]
        protected GameObject _gameObject;
        [SerializeField]
        protected Transform _transform;

        public GameObject GameObject
        {
            get
            {
                return _gameObject;
            }
        }

        public void Hide()
        {
            _gameObject.SetActive(false);
        }
    }
}
