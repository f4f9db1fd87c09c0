/*
 * Highlight for map objects that need power. SetHighlighting frees any earlier energy particle.
 * Only when IsEnabled is set does it take a new one from the world-space canvas and aim it at the
 * target, then it applies the base colour highlight. RemoveHighlighting clears IsEnabled and frees
 * the particle, so IsEnabled must be set again before the next highlight for a particle to appear.
 */
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.Engine.UI;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class PowerNeedHighlightComponent  : ColorHighlightComponent
    {
        public bool                     IsEnabled;
        private AoeHiglightParticle     _particle;

        [Inject]
        public IConstructionController  ConstructionController  { get; set; }

        [Inject]
        public IWorldSpaceCanvas        WorldSpaceCanvas        { get; set; }

        public override void SetHighlighting()
        {
            // Freeing first means at most one particle is held, even across repeated
            // SetHighlighting calls.
            FreeParticle();

            if(IsEnabled)
            {
                _particle   =   WorldSpaceCanvas.GetEnergyParticle();
                _particle.SetLooker(Target);
            }
     
            base.SetHighlighting();
        }

        private void FreeParticle()
        {
            if(_particle != null)
            {
                _particle.FreeObject();
                _particle               =   null;
            }
        }

        public override void RemoveHighlighting()
        {
            IsEnabled = false;
            FreeParticle();     

            base.RemoveHighlighting();
        }
    }
}
