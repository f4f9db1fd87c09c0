/*
 * Highlights a power plant map object. SetHighlighting applies the plant's own highlighting
 * material and shows its area-of-effect view. It also dispatches the camera grayscale signal with
 * true. RemoveHighlighting hides the area, puts the target's shared material back on its renderer
 * and dispatches the signal with false. InitializeComponent must run first, because it caches the
 * area-of-effect view that both methods use.
 */
using AllaVex.Engine.BuildingSystem.CityCamera;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.Engine.BuildingSystem.MapObjects.PowerPlants;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class PowerGeneratorHighlightComponent  : ColorHighlightComponent
    {
        private AreaOfEffectView    _aoe;
        private MeshRenderer        _cashedRenderer;

        [Inject]
        public SignalSetActiveCameraGrayscaleEffect                SignalSetActiveCameraGrayscaleEffect                { get; set; }

        [Inject]
        public IGameManager                                        GameManager { get; set; }


        public override void InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);
            _aoe = ((MPowerPlantMapObjectView)Target).AOE;
        }

        public override void SetHighlighting()
        {
            // The plant-specific material is assigned before the base call, so the base
            // highlighting runs with it already in place.
            HighlightingMaterial = ((MPowerPlantMapObjectView)Target).ProducePowerHighlightingMaterial;
            base.SetHighlighting();
            _aoe.CacheMonobehavior.CachedRender.enabled = true;
            // The second argument is true only when this plant is the map object the player tapped
            // last.
            _aoe.SetActiveArea(true, GameManager.LastTappedMapObjectView == Target);
            SignalSetActiveCameraGrayscaleEffect.Dispatch(true);
        }

        public override void RemoveHighlighting()
        {          
            base.RemoveHighlighting();
            _aoe.SetActiveArea(false, false);
            Target.CacheMonobehavior.CachedRender.material = Target.SharedMaterial;
            SignalSetActiveCameraGrayscaleEffect.Dispatch(false);
        }
    }
}
