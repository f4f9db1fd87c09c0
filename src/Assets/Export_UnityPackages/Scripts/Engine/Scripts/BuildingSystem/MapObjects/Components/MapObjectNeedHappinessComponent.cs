/*
 * Adds a pooled happiness particle that follows the target while it is highlighted, but only when
 * IsEnabled was set before SetHighlighting.
 */
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Views.WorldSpaceUI;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectNeedHappinessComponent : ColorHighlightComponent
    {
        [Inject] public IConstructionController ConstructionController { get; set; }
        [Inject] public IWorldSpaceCanvas WorldSpaceCanvas { get; set; }

        public bool IsEnabled = false;

        private AoeHiglightParticle _particle;

        /// <summary>
        /// Frees any previous particle first, so repeated calls never hold two.
        /// </summary>
        public override void SetHighlighting()
        {
            FreeParticle();
            if (IsEnabled)
            {
                _particle = WorldSpaceCanvas.GetHappinessParticle();
                _particle.SetLooker(Target);
            }
            base.SetHighlighting();
        }

        /// <summary>
        /// Clears IsEnabled, so the particle reappears only if a caller sets it again before the
        /// next SetHighlighting.
        /// </summary>
        public override void RemoveHighlighting()
        {
            IsEnabled = false;
            FreeParticle();
            base.RemoveHighlighting();
        }

        private void FreeParticle()
        {
            if (_particle != null)
            {
                _particle.FreeObject();
                _particle = null;
            }
        }
    }
}
