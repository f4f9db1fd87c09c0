using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    // Интерфейс для постройки, которой нужно электричество для работы
    // и которая в связи с этим может подсветиться желтым когда не может работать из за недостатка электричества
    public interface INeedPowerMapObjectView
    {
        /// <summary>
        /// There is no setter, so callers can't replace the material through this interface.
        /// </summary>
        Material NeedPowerHighlightingMaterial
        {
            get;
        }
    }
}
