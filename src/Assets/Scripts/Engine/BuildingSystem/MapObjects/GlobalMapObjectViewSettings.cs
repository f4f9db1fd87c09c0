/*
 * Scene component whose public fields are edited in the inspector and read by the map objects
 * through the IGlobalMapObjectViewSettings properties. Each property returns its field unchanged.
 * SetGlobalShaderParams is the only member that acts: it writes the camera's zoom range into
 * global shader values.
 */
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The look shared by the map objects, set on the scene's settings object: the shaders, the colours of the
    /// highlightings, the semi-transparency, the slot sizes and timings (see <see cref="IGlobalMapObjectViewSettings"/>).
    /// </summary>
    public class GlobalMapObjectViewSettings : MonoBehaviour, IGlobalMapObjectViewSettings
    {
        /// <summary>
        /// The shader fields have no default here; they are assigned in the inspector, and until
        /// then DefaultShader and BuildingHighlightingShader return null.
        /// </summary>
        public Shader DefaultShaderField;
        public Shader BuildingHighlightingShaderField;
        /// <summary>
        /// A negative mip bias makes texture sampling choose sharper mip levels than it would by
        /// distance alone.
        /// </summary>
        public float MipMapBiasField = -0.5f;

        /// <summary>
        /// These initializers are only the starting values; Unity serializes the edited values with
        /// the scene, and the serialized values are what take effect. The building highlights use
        /// an opaque fill (alpha 1).
        /// </summary>
        public HighlightColor BuildingDisabled = new HighlightColor { MainColor = new Color(0.5f, 0.5f, 0.5f, 1f), OutlineColor = Color.gray };
        public HighlightColor BuildingNeedPower = new HighlightColor { MainColor = new Color(1f, 0.85f, 0.2f, 1f), OutlineColor = Color.yellow };
        public HighlightColor BuildingProducePower = new HighlightColor { MainColor = new Color(0.3f, 0.8f, 1f, 1f), OutlineColor = Color.cyan };
        public HighlightColor BuildingNeedHappiness = new HighlightColor { MainColor = new Color(1f, 0.4f, 0.4f, 1f), OutlineColor = Color.red };
        public HighlightColor BuildingProduceHappiness = new HighlightColor { MainColor = new Color(1f, 0.5f, 0.9f, 1f), OutlineColor = Color.magenta };
        public HighlightColor BuildingNeedSupplyColor = new HighlightColor { MainColor = new Color(1f, 0.6f, 0.2f, 1f), OutlineColor = new Color(1f, 0.5f, 0f, 1f) };
        public HighlightColor BuildingSupply = new HighlightColor { MainColor = new Color(0.4f, 1f, 0.4f, 1f), OutlineColor = Color.green };
        public HighlightColor BuildingProductDrag = new HighlightColor { MainColor = new Color(1f, 1f, 1f, 1f), OutlineColor = Color.white };
        /// <summary>
        /// The area fills have alpha 0.35, so what lies under an area of effect shows through,
        /// while their outlines stay opaque.
        /// </summary>
        public HighlightColor ElectricityArea = new HighlightColor { MainColor = new Color(0.3f, 0.8f, 1f, 0.35f), OutlineColor = Color.cyan };
        public HighlightColor HappinessArea = new HighlightColor { MainColor = new Color(1f, 0.5f, 0.9f, 0.35f), OutlineColor = Color.magenta };
        public HighlightColor SupplyArea = new HighlightColor { MainColor = new Color(0.4f, 1f, 0.4f, 0.35f), OutlineColor = Color.green };

        public Color SemiTransparent = new Color(1f, 1f, 1f, 0.5f);
        /// <summary>
        /// With the defaults, a small slot is 0.8 of the size of a big one (1).
        /// </summary>
        public float SlotSizeSmallField = 0.8f;
        public float SlotSizeBigField = 1f;
        public float MotionReadyProductMoveUpDownTimeField = 1f;

        /// <summary>
        /// The names of two pairs cross: the property BuildingNeedSupply reads the field
        /// BuildingNeedSupplyColor, and BuildingSupplyColor reads BuildingSupply. Unity stores
        /// serialized fields by name, so renaming a field drops its inspector value.
        /// </summary>
        public Shader DefaultShader => DefaultShaderField;
        public Shader BuildingHighlightingShader => BuildingHighlightingShaderField;
        public float MipMapBias => MipMapBiasField;
        public HighlightColor BuildingDisabledColor => BuildingDisabled;
        public HighlightColor BuildingNeedPowerColor => BuildingNeedPower;
        public HighlightColor BuildingProducePowerColor => BuildingProducePower;
        public HighlightColor BuildingNeedHappinessColor => BuildingNeedHappiness;
        public HighlightColor BuildingProduceHappinessColor => BuildingProduceHappiness;
        public HighlightColor BuildingNeedSupply => BuildingNeedSupplyColor;
        public HighlightColor BuildingSupplyColor => BuildingSupply;
        public HighlightColor BuildingProductDragColor => BuildingProductDrag;
        public HighlightColor ElectricityAreaColor => ElectricityArea;
        public HighlightColor HappinessAreaColor => HappinessArea;
        public HighlightColor SupplyAreaColor => SupplyArea;
        public Color SemiTransparentColor => SemiTransparent;
        public float SlotSizeSmall => SlotSizeSmallField;
        public float SlotSizeBig => SlotSizeBigField;
        public float MotionReadyProductMoveUpDownTime => MotionReadyProductMoveUpDownTimeField;

        /// <summary>The map objects' shaders scale their details with the zoom: the camera's zoom range.</summary>
        public void SetGlobalShaderParams(float maxZoom, float minZoom)
        {
            // Global shader floats apply to every shader that declares these names and keep their
            // values until they are set again, so one call covers all map object materials.
            Shader.SetGlobalFloat("_MaxZoom", maxZoom);
            Shader.SetGlobalFloat("_MinZoom", minZoom);
        }
    }
}
