/*
 * Fades a map object while construction mode is on and restores it when the mode turns off. It
 * reacts to the construction controller's state signal. When the mode turns on, the object's
 * collider is disabled. Only in road building mode, and only if the object is not selected, the
 * alpha of the shared material is also lowered to the configured semi-transparent alpha and the
 * static animation renderers are hidden. When the mode turns off, alpha 1, the collider and the
 * animations are restored. IsSemiTransparentActive records whether the alpha was lowered. Disposal
 * restores the material if it is still faded.
 */
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectSemiTransparentComponent   :  MapObjectViewComponent
    {
        /// <summary>
        /// Dispatched with the target and the new state, only when IsSemiTransparentActive actually
        /// changes.
        /// </summary>
        public  Signal<MapObjectView, bool>     SignalOnSemiTransparentChanged      = new Signal<MapObjectView, bool>();

        private bool                            _isSemiTransparentActive;

        public bool                             IsSemiTransparentActive
        {
            get
            {
                return _isSemiTransparentActive;
            }
            set
            {
                if(_isSemiTransparentActive != value)
                {
                    _isSemiTransparentActive = value;
                    SignalOnSemiTransparentChanged.Dispatch(Target, value);
                }
            }
        }

        [Inject]
        public IGlobalMapObjectViewSettings         jGlobalMapObjectViewSettings                    { get; set; }

        [Inject]
        public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState       { get; set; }

        [Inject]
        public IConstructionController              ConstructionController                          { get; set; }

        public override void            InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);

            jSignalOnConstructControllerChangeState.AddListener(OnConstructionControllerStateChangedSignal);
        }

        public override void            DisposeComponent()
        {

            // RemoveSemiTransparentMaterial throws when the component is not initialized, hence
            // the IsInitilized check here.
            if(IsInitilized && IsSemiTransparentActive)
            {
                RemoveSemiTransparentMaterial();
            }

            jSignalOnConstructControllerChangeState.RemoveListener(OnConstructionControllerStateChangedSignal);
            SignalOnSemiTransparentChanged.RemoveAllListeners();
            SignalOnSemiTransparentChanged.RemoveAllOnceListeners();

            base.DisposeComponent();
        }

        protected virtual void          SetSemiTransparentMaterial()
        {
            ThrowExceptionIfNotInitilized();

            // disable collider while building manager is enabled
            Target.CacheMonobehavior.GetCacheComponent<Collider>().enabled   =  false;

            // while object is selected - don't set transparent material
            // otherwise - semi transparent material is set only in road building mode
            if(Target.SelectComponent.IsSelected || !ConstructionController.IsRoadBuildingMode)
            {
                return;
            }

            // This edits sharedMaterial, so the new alpha shows on every renderer using that
            // material, not only this object. Only alpha changes: for example, (0.8, 0.6, 0.4, 1)
            // with a settings alpha of 0.5 becomes (0.8, 0.6, 0.4, 0.5).
            Color   color                               =  Target.CacheMonobehavior.CachedRender.sharedMaterial.color;
            color.a                                     =  jGlobalMapObjectViewSettings.SemiTransparentColor.a;
            Target.CacheMonobehavior.CachedRender.sharedMaterial.color
                                                        =  color;
            
            // The static animations component is optional on a view, so it is checked for null.
            if(Target.StaticAnimationsComponent != null)
            {
                Target.StaticAnimationsComponent.SwitchAnimationsRenders(false);
            }
            IsSemiTransparentActive                     =  true;
        }

        protected virtual void          RemoveSemiTransparentMaterial()
        {
            ThrowExceptionIfNotInitilized();

            // Alpha is set to 1 regardless of its earlier value; the RGB channels are kept.
            Color   color                               =  Target.CacheMonobehavior.CachedRender.sharedMaterial.color;
            color.a                                     =  1;
            Target.CacheMonobehavior.CachedRender.sharedMaterial.color
                                                        =  color;

            Target.CacheMonobehavior.GetCacheComponent<Collider>().enabled
                                                        =  true;
            
            if(Target.StaticAnimationsComponent != null)
            {
                Target.StaticAnimationsComponent.SwitchAnimationsRenders(true);
            }

            IsSemiTransparentActive                     =  false;
        }

        protected virtual void          OnConstructionControllerStateChangedSignal(bool isEnabledConstruct)
        {
            // Without a select component, neither direction of the mode change has any effect.
            if(Target.SelectComponent != null)
            {
                if(isEnabledConstruct)
                {
                    // we don't need to check and process semi transparent state if target is selected
                    if(!Target.SelectComponent.IsSelected)
                    {
                        SetSemiTransparentMaterial();
                    }
                }
                else
                {
                    // This runs even if the alpha was never lowered, because the collider was
                    // still disabled when the mode turned on.
                    RemoveSemiTransparentMaterial();
                }
            }
        }
    }
}
