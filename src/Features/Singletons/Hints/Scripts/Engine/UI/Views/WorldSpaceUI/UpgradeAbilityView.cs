/*
 * Pooled upgrade icon that follows a map object through a required MapObjectLooker. Awake runs the
 * base View setup only while the injected tutorial property is still null, then caches the looker.
 * OnPop re-enables the looker and activates the object. OnPush disables it and clears its target,
 * custom rotation and custom offset, so a reused instance carries nothing over from the building
 * it last marked. FreeObject returns the icon to pullSource and does nothing when no pool is set,
 * and Clone produces new instances by instantiating this one. ShowIcon assigns the target and
 * activates the icon.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Components;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.StrangeIoC;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.WorldSpaceUI
{
    [RequireComponent(typeof(MapObjectLooker))]
    public class UpgradeAbilityView : View, IPullableObject
    {
        [SerializeField] private Transform _arrowTransform;

        private GoTween _iconTween;

        private CacheMonobehavior _cacheMonobehavior;

        [Inject] public IHardTutorial jHardTutorial { get; set; }

        public MapObjectLooker MapObjectLooker { get; private set; }

        public CacheMonobehavior CacheMonobehavior
        {
            get
            {
                return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));
            }
        }

        protected override void Awake()
        {
            InitInjectionsIfNotYet();
            MapObjectLooker = CacheMonobehavior.GetCacheComponent<MapObjectLooker>();
        }

        private void InitInjectionsIfNotYet()
        {
            if (jHardTutorial == null)
                base.Awake();
        }

        public object Clone()
        {
            return Instantiate(this);
        }

        public IObjectsPull pullSource { get; set; }
        public void OnPop()
        {
            MapObjectLooker.enabled = true;
            gameObject.SetActive(true);
        }

        public void OnPush()
        {
            MapObjectLooker.enabled = false;
            MapObjectLooker.Target = null;
            MapObjectLooker.TargetCustomRotation = Vector3.zero;
            MapObjectLooker.TargetCustomOffset = Vector3.zero;
            gameObject.SetActive(false);
        }

        public void FreeObject()
        {
            if (pullSource != null)
                pullSource.PushInstance(this);
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }
 

        public void ShowIcon(MapObjectView target)
        {
            CacheMonobehavior.GetCacheComponent<MapObjectLooker>().Target = target;
            gameObject.SetActive(true);
        }
    }
}
