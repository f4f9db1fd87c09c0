/*
 * A pooled world-space hint that floats over either a map object or a locked sub-sector and shows
 * a text tooltip. Each Init overload enables the matching looker, spawns a tooltip from
 * _hintPrefub under _hintHolder, and subscribes FreeObject to the tooltip's animation-end signal.
 * As a result, the hint returns itself to its pool when the tooltip finishes. OnPush disables and
 * clears whichever lookers were set and unsubscribes from the latest tooltip.
 */
using AllaVex.Engine.UI.Components;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
    using System;
    using Assets.LanraRa.Utilities;
    using Assets.LanraRa.Utilities.Pulls;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using GameLogic.BuildingSystem.CityMap.Models.Api;

    using UnityEngine;
    using Random = UnityEngine.Random;

    public class HintOverObjectUI : strange.extensions.mediation.impl.View, IPullableObject, ICloneable
    {
        private CacheMonobehavior _cacheMonobehavior;
        public CacheMonobehavior CacheMonobehavior
        {
            // Created lazily on first access and reused afterwards.
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        public IObjectsPull pullSource { get; set; }

        [SerializeField] private TooltipSettings _hintPrefub;
        [SerializeField] private Transform        _hintHolder;

        /// <summary>
        /// Assigned only by the map-object Init, so it stays null if only the sub-sector Init was
        /// used.
        /// </summary>
        private MapObjectLooker _mapObjectLooker;
        private SubSectorLooker _subSectorObjectLooker;

        /// <summary>
        /// Holds only the most recently spawned tooltip; each Init replaces it.
        /// </summary>
        private TooltipSettings _textTooltip;

        /// <summary>
        /// Requires the map-object Init to have run first, since that is where _mapObjectLooker is
        /// assigned.
        /// </summary>
        public void SetTargetCustomRotation(Vector3 targetCustomRotation)
        {
            _mapObjectLooker.TargetCustomRotation = targetCustomRotation;
            _mapObjectLooker.UpdateLookerPosition();
        }

        public void Init(MapObjectView target, string message)
        {
            _mapObjectLooker               = CacheMonobehavior.GetCacheComponent<MapObjectLooker>();
            _mapObjectLooker.Target        = target;
            _mapObjectLooker.enabled       = true;

            // A new tooltip is instantiated on every Init; TooltipSettings.Init then resets its
            // local transform under the holder.
            var messageTransform = Instantiate(_hintPrefub.gameObject).transform;
            messageTransform.SetParent(_hintHolder);
            _textTooltip = messageTransform.GetComponent<TooltipSettings>();
            _textTooltip.Init(message);
            // When the tooltip dispatches its end signal, FreeObject pushes this hint back to the
            // pool.
            _textTooltip.OnAnimationEndSignal.AddListener(FreeObject);
        }

        public void Init(LockedSubSectorView target, string message)
        {
            _subSectorObjectLooker         = CacheMonobehavior.GetCacheComponent<SubSectorLooker>();
            _subSectorObjectLooker.Target  = target;
            _subSectorObjectLooker.enabled = true;

            var messageTransform = Instantiate(_hintPrefub.gameObject).transform;
            messageTransform.SetParent(_hintHolder);
            _textTooltip = messageTransform.GetComponent<TooltipSettings>();
            _textTooltip.Init(message);
            _textTooltip.OnAnimationEndSignal.AddListener(FreeObject);
        }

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
        /// Each looker is reset only if an Init has fetched it.
        /// </summary>
        public void OnPush()
        {
            if (_mapObjectLooker != null)
            {
                _mapObjectLooker.enabled = false;
                _mapObjectLooker.Target = null;
            }

            if (_subSectorObjectLooker != null)
            {
                _subSectorObjectLooker.enabled = false;
                _subSectorObjectLooker.Target  = null;
            }

            if (_textTooltip != null)
            {
                // Unsubscribing keeps a later dispatch from that tooltip from pushing this object
                // again after reuse.
                _textTooltip.OnAnimationEndSignal.RemoveListener(FreeObject);
            }

            this.enabled = false;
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
