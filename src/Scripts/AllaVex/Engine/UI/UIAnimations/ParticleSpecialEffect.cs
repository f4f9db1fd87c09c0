using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Components;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// A particle effect of the world-space canvas shown over a map object (downtime, speed-up, upgrade, satisfaction,
    /// road dust, unlocked sub-sector), pooled by the canvas' item containers. <see cref="SetTarget"/> makes it follow
    /// the object (its <see cref="MapObjectLooker"/>) and fits the emitter to the object's size; <see cref="Play"/>
    /// starts the particles; a looping effect plays until <see cref="Stop"/>, another one stops by itself when its
    /// particles have lived out. <see cref="Stop"/> ends the particles, tells <see cref="EffectStopped"/> and gives the
    /// effect back to its pool.
    /// </summary>
    public class ParticleSpecialEffect : GameObjectPullable, ISpecialEffect
    {
        [SerializeField] private ParticleSystem _defaultParticleSystem;

        private readonly Signal<ISpecialEffect> _effectStopped = new Signal<ISpecialEffect>();
        private CacheMonobehavior _cacheMonobehavior;
        private float _elapsed;
        private bool _isInPool;

        public CacheMonobehavior CacheMonobehavior
        {
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        /// <summary>The particle system of the effect (the one assigned, else the first of the object).</summary>
        public ParticleSystem DefaultParticleSystem
        {
            get
            {
                if (_defaultParticleSystem == null)
                {
                    // Inactive children are searched too, because the effect may be inactive in
                    // its pool when this is first read.
                    _defaultParticleSystem = GetComponentInChildren<ParticleSystem>(true);
                }
                return _defaultParticleSystem;
            }
        }

        public Signal<ISpecialEffect> EffectStopped
        {
            get { return _effectStopped; }
        }

        /// <summary>The particles play now (from Play until the effect stops).</summary>
        public bool IsPlaying { get; private set; }

        /// <summary>Follow the map object and fit the emitter to its size.</summary>
        public virtual void SetTarget(MapObjectView target)
        {
            var looker = CacheMonobehavior.GetCacheComponent<MapObjectLooker>();
            // The looker is optional here, but SetTargetCustomRotation and SetCustomScale require
            // it.
            if (looker != null)
            {
                looker.enabled = true;
                looker.Target = target;
            }
            if (target != null)
            {
                SetCorrectShape(target.Dimentions);
            }
        }

        /// <summary>Turns the effect to this rotation instead of the target's (as HintOverObjectUI does).</summary>
        public void SetTargetCustomRotation(Vector3 targetCustomRotation)
        {
            var looker = CacheMonobehavior.GetCacheComponent<MapObjectLooker>();
            looker.TargetCustomRotation = targetCustomRotation;
            looker.UpdateLookerPosition();
        }

        /// <summary>Scales the effect to this size instead of the target's.</summary>
        public void SetCustomScale(Vector3 scale)
        {
            var looker = CacheMonobehavior.GetCacheComponent<MapObjectLooker>();
            looker.TargetCustomScale = scale;
            looker.UpdateLookerPosition();
        }

        /// <summary>Fits the emitter's shape to the target's size (in map cells); the prefab's shape suits any size
        /// unless a subclass says otherwise.</summary>
        protected virtual void SetCorrectShape(Vector2 targetDimension)
        {
        }

        public virtual void Play()
        {
            // Clearing the flag lets the next Stop return the effect to its pool again.
            _isInPool = false;
            enabled = true;
            CacheGameObject.SetActive(true);
            _elapsed = 0f;
            IsPlaying = true;
            if (DefaultParticleSystem != null)
            {
                DefaultParticleSystem.Play(true);
            }
        }

        public virtual void PlayReverse()
        {
            Play();
        }

        public virtual void Stop()
        {
            // StopParticles resets IsPlaying, so the state is read first. EffectStopped fires once
            // per play, not on a repeated Stop.
            var wasPlaying = IsPlaying;
            StopParticles();
            if (wasPlaying)
            {
                _effectStopped.Dispatch(this);
            }
            // OnPush sets _isInPool, so a Stop on an effect already in the pool does not push it
            // twice.
            if (!_isInPool)
            {
                FreeObject();
            }
        }

        protected virtual void Update()
        {
            if (!IsPlaying || DefaultParticleSystem == null)
            {
                return;
            }

            var main = DefaultParticleSystem.main;
            // A looping effect never ends on its own; only Stop ends it.
            if (main.loop)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            // This is the time until the last particle dies, with constantMax taking the longest
            // of a random range. For example, a delay of 0.5, a duration of 2 and a lifetime of
            // 1.5 stop the effect after 4 s.
            if (_elapsed >= main.startDelay.constantMax + main.duration + main.startLifetime.constantMax)
            {
                Stop();
            }
        }

        public override void OnPop()
        {
            _isInPool = false;
            base.OnPop();
        }

        public override void OnPush()
        {
            _isInPool = true;
            // A pooled effect stops silently, and EffectStopped is not dispatched.
            StopParticles();
            base.OnPush();
        }

        private void StopParticles()
        {
            IsPlaying = false;
            if (DefaultParticleSystem != null)
            {
                DefaultParticleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }
    }
}
