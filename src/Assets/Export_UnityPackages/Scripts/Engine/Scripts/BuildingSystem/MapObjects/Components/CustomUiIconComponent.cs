/*
 * Exposes a sprite name set in the Unity inspector as a read-only property.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class CustomUiIconComponent : MonoBehaviour
    {
        [SerializeField]
        private string _spriteName;

        public string SpriteName => _spriteName;
    }
}
