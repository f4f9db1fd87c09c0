/*
 * Declares a map object view component that holds a highlight material, can replace it, and can
 * turn highlighting on or off.
 */
namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    using UnityEngine;

    public interface IHighlightComponent
    : IMapObjectViewComponent
    {
        Material HighlightingMaterial
        {
            get;
        }

        void SetHighlightMaterial(Material material);

        void SetHighlighting();

        void RemoveHighlighting();
    }
}
