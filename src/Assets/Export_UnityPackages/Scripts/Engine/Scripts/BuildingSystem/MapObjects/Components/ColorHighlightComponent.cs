/*
 * Swaps a map object's renderer material for a highlighting material and back, and turns off the
 * object's static animation renderers while the highlight is on. The material is built lazily from
 * the object's sprite atlas and the global highlighting shader on first read. Subclasses can
 * replace it through SetHighlightMaterial or the protected setter. IsHighlightActive tracks the
 * state so disposal can restore the shared material.
 */
using AllaVex.Engine.BuildingSystem.MapObjects;

using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class ColorHighlightComponent : MapObjectViewComponent, IHighlightComponent
    {

        [Inject] public IMapObjectDependencies jMapObjectDependencies { get; set; }

        [Inject] public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings { get; set; }
        
        protected Material _highlightingMaterial;

        /// <summary>
        /// Unity's implicit bool check treats a destroyed material as false, so a destroyed cache
        /// is rebuilt. The new material copies the shared atlas material for this sprite and
        /// shader, then receives the atlas texture as _MainTex.
        /// </summary>
        public virtual Material HighlightingMaterial {
            get
            {
                if (_highlightingMaterial)
                    return _highlightingMaterial;
                
                var texture  = jMapObjectDependencies.GetSpriteAtlas(Target.SpriteName);
                var shader = jGlobalMapObjectViewSettings.BuildingHighlightingShader;
                _highlightingMaterial = new Material(jMapObjectDependencies.GetSharedAtlasMaterial(Target.SpriteName, shader));
                _highlightingMaterial.SetTexture("_MainTex", texture);
                return _highlightingMaterial;
            }

            protected set => _highlightingMaterial = value;
        }
        
        public bool IsHighlightActive { get; private set; }

        public override void DisposeComponent()
        {
            if (IsInitilized)
            {
                if (IsHighlightActive)
                    RemoveHighlighting();
            }
            
            base.DisposeComponent();
        }

        /// <summary>
        /// Reapplies at once if a highlight is active. Assigning null makes the getter rebuild the
        /// default atlas material on the next read.
        /// </summary>
        public virtual void SetHighlightMaterial(Material material)
        {
            HighlightingMaterial = material;
            if (IsHighlightActive)
                SetHighlighting();
        }
        /// <summary>
        /// Throws before touching the renderer when the component is uninitialized. Animation
        /// renderers are switched off only when that component exists and is initialized.
        /// </summary>
        public virtual void SetHighlighting()
        {
            ThrowExceptionIfNotInitilized();
            if (HighlightingMaterial != null)
                Target.CacheMonobehavior.CachedRender.material = HighlightingMaterial;

            if (Target.StaticAnimationsComponent != null && Target.StaticAnimationsComponent.IsInitilized)
                Target.StaticAnimationsComponent.SwitchAnimationsRenders(false);
            IsHighlightActive = true;
        }

        /// <summary>
        /// Restores both sharedMaterial and material to Target.SharedMaterial and turns animation
        /// renderers back on, clearing IsHighlightActive.
        /// </summary>
        public virtual void RemoveHighlighting()
        {
            ThrowExceptionIfNotInitilized();
            Target.CacheMonobehavior.CachedRender.sharedMaterial = Target.SharedMaterial;
            Target.CacheMonobehavior.CachedRender.material = Target.SharedMaterial;
            if (Target.StaticAnimationsComponent != null && Target.StaticAnimationsComponent.IsInitilized)
                Target.StaticAnimationsComponent.SwitchAnimationsRenders(true);

            IsHighlightActive = false;
        }
    }
}
