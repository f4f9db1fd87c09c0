/*
 * Switches the camera between normal rendering and a grayscale replacement shader when
 * SignalSetActiveCameraGrayscaleEffect is dispatched with true or false. The listener is attached
 * in Start, so a dispatch before Start is not seen. IsEffectEnabled records whether the
 * replacement shader is currently set.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityCamera;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Rendering;

namespace AllaVex.Engine.BuildingSystem.CityCamera
{
    public class SignalSetActiveCameraGrayscaleEffect : Signal<bool> { }

    public class CameraEffects : View
    {
        [SerializeField] private Shader _grayscalse;

        public bool IsEffectEnabled { get; private set; }

        [Inject] public SignalSetActiveCameraGrayscaleEffect SignalSetActiveCameraGrayscaleEffect { get; set; }

        CacheMonobehavior _cacheMonobehavior;

        /// <summary>
        /// The helper is created on first access and reused for every later component lookup.
        /// </summary>
        public CacheMonobehavior CacheMonobehavior
        {
            get
            {
                if (_cacheMonobehavior == null)
                    _cacheMonobehavior = new CacheMonobehavior(this);
                return _cacheMonobehavior;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            IsEffectEnabled = false;
        }

        protected override void Start()
        {
            base.Start();
            SignalSetActiveCameraGrayscaleEffect.AddListener(OnSetActiveCameraGrayscaleEffect);
        }

        private void OnSetActiveCameraGrayscaleEffect(bool b)
        {
            if (b)
            {
                // With the "RenderType" tag, Unity renders each object with the replacement
                // shader's subshader whose RenderType tag matches, and skips objects with no
                // match. Sending true again just sets it again.
                CacheMonobehavior.GetCacheComponent<Camera>().SetReplacementShader(_grayscalse, "RenderType");
                IsEffectEnabled = true;
            }
            else if(IsEffectEnabled)
            {
                // The reset runs only while the effect is on, so false while it is off does
                // nothing.
                CacheMonobehavior.GetCacheComponent<Camera>().ResetReplacementShader();
                IsEffectEnabled = false;
            }
        }

        
    }
}
