/*
 * A pooled world-space label over a non-playable building that shows the localized text for the
 * key NONPLAYABLEBUILD_COMING_SOON. Init enables the NonPlayableBuildingLooker, spawns a tooltip
 * from _hintPrefub under _hintHolder, and subscribes FreeObject to the tooltip's animation-end
 * signal. This returns the label to its pool when the animation ends. OnPush clears and disables
 * the looker and deactivates the object.
 */
using AllaVex.Engine.UI.Components;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
    using System;
    using Assets.LanraRa.Utilities;
    using Assets.LanraRa.Utilities.Pulls;
    using UnityEngine;

    public class NonPlayableBuildUI : strange.extensions.mediation.impl.View, IPullableObject, ICloneable
    {
        private CacheMonobehavior _cacheMonobehavior;
        public CacheMonobehavior      CacheMonobehavior
        {
            // Created lazily on first access and reused afterwards.
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        [SerializeField] private TooltipSettings _hintPrefub;
        [SerializeField] private Transform        _hintHolder;

        public void Init(NonPlayableBuildingView target)
        {
            var looker = CacheMonobehavior.GetCacheComponent<NonPlayableBuildingLooker>();
            looker.Target  = target;
            looker.enabled = true;

            // A new tooltip is instantiated on every Init and parented under the holder.
            var messageTransform = Instantiate(_hintPrefub.gameObject).transform;
            messageTransform.SetParent(_hintHolder);
            var tooltip = messageTransform.GetComponent<TooltipSettings>();
            tooltip.Init(Singleton<LocalizationMLS>.Instance.GetText("NONPLAYABLEBUILD_COMING_SOON", false));
            tooltip.OnAnimationEndSignal.AddListener(FreeObject);
        }

        public IObjectsPull pullSource { get; set; }

        public object Clone()
        {
            return Instantiate(this);
        }

        public void OnPop()
        {
            gameObject.SetActive(true);
            this.enabled = true;
        }

        /// <summary>
        /// Clearing the looker's target before disabling it leaves no link to the old building
        /// while pooled.
        /// </summary>
        public void OnPush()
        {
            this.enabled = false;
            var looker = CacheMonobehavior.GetCacheComponent<NonPlayableBuildingLooker>();
            looker.Target = null;
            looker.enabled = false;
            gameObject.SetActive(false);
        }

        public void FreeObject()
        {
            if (this.pullSource != null) this.pullSource.PushInstance(this);
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }
    }
}
