using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The look shared by the map objects: shaders, the colours of the highlightings (a building that lacks power,
    /// happiness or supply, that produces them, that is disabled, that takes a dragged product; the areas of effect),
    /// the semi-transparency, the sizes of the production slots and some timings.
    /// </summary>
    public interface IGlobalMapObjectViewSettings
    {
        Shader DefaultShader { get; }

        Shader BuildingHighlightingShader { get; }

        /// <summary>Mip map bias of the map objects' textures ("_MainTexBias").</summary>
        float MipMapBias { get; }

        HighlightColor BuildingDisabledColor { get; }

        HighlightColor BuildingNeedPowerColor { get; }

        HighlightColor BuildingProducePowerColor { get; }

        HighlightColor BuildingNeedHappinessColor { get; }

        HighlightColor BuildingProduceHappinessColor { get; }

        HighlightColor BuildingNeedSupply { get; }

        HighlightColor BuildingSupplyColor { get; }

        HighlightColor BuildingProductDragColor { get; }

        HighlightColor ElectricityAreaColor { get; }

        HighlightColor HappinessAreaColor { get; }

        HighlightColor SupplyAreaColor { get; }

        /// <summary>The colour (its alpha) of a map object made semi-transparent.</summary>
        Color SemiTransparentColor { get; }

        float SlotSizeSmall { get; }

        float SlotSizeBig { get; }

        /// <summary>Seconds of one move up and down of a ready product over its building.</summary>
        float MotionReadyProductMoveUpDownTime { get; }

        /// <summary>Sets the global shader parameters that depend on the camera's zoom range.</summary>
        void SetGlobalShaderParams(float maxZoom, float minZoom);
    }
}
