/*
 * Each frame, while a target camera is set, copies its projection settings (orthographic mode and
 * size, near and far clip planes, field of view) onto the Camera on this GameObject. Component
 * lookups for both cameras go through CacheMonobehavior wrappers, built in Awake and rebuilt
 * whenever Target is reassigned.
 */
using Assets.LanraRa.Utilities;
using UnityEngine;

namespace AllaVex.Engine.UI
{
    [RequireComponent(typeof(Camera))]
    public class CameraSettingsCopier : MonoBehaviour
    {
        // Public Properties

        public Camera Target
        {
            get { return _target; }
            set
            {
                // The target wrapper is rebuilt only when a different camera is assigned, so
                // assigning the same camera keeps the existing one.
                if (value != _target)
                {
                    TargetCacheMonobehavior = new CacheMonobehavior(value);
                }

                _target = value;
            }
        }

        [SerializeField]
        private Camera _target;

        public virtual CacheMonobehavior CacheMonobehavior { get; protected set; }

        protected virtual CacheMonobehavior TargetCacheMonobehavior { get; set; }

        // Methods

        protected virtual void Awake()
        {
            CacheMonobehavior = new CacheMonobehavior(this);

            // A target set in the inspector is written straight into the serialized field without
            // running the setter, so its wrapper has to be built here.
            if (Target != null)
            {
                TargetCacheMonobehavior = new CacheMonobehavior(Target);
            }
        }

        protected virtual void Update()
        {
            if (Target != null)
            {
                var targetCamera = TargetCacheMonobehavior.GetCacheComponent<Camera>();
                var camera = CacheMonobehavior.GetCacheComponent<Camera>();

                camera.orthographic = Target.orthographic;
                camera.orthographicSize = Target.orthographicSize;
                camera.farClipPlane = targetCamera.farClipPlane;
                camera.nearClipPlane = targetCamera.nearClipPlane;
                camera.fieldOfView = targetCamera.fieldOfView;
            }
        }
    }
}
