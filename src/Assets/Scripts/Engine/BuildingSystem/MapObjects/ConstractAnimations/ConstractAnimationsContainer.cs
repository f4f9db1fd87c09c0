/*
 * Supplies construction animation views from pools keyed by view size and keeps each view attached
 * to a map object view. The container's Awake builds one pool per prefab, and GetAnimationView
 * pops an instance from the pool for a size. The caller then calls SetTarget to parent the view
 * under a map object, and LateUpdate copies that object's render queue every frame. FreeObject
 * hands the view back to its pool, whose push clears the target and unparents it, or destroys the
 * view when it has no pool.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.Utilities.Sprites;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects.ConstractAnimations
{
    public class ConstractAnimationMediator : Mediator
    {
    }

    public class ConstractAnimationView : View, IPullableObject, ICloneable
    {
        public int ViewSize;

        public string SpriteName;

        public MapObjectView Target { get; private set; }

        private CacheMonobehavior _cacheMonobehavior;
        public CacheMonobehavior CacheMonobehavior
        {
            // Created on first access and reused afterwards.
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        /// <summary>
        /// Requires a non-null target; resets local position, rotation and scale so the view sits
        /// at the target's origin and takes on the target's scale.
        /// </summary>
        public void SetTarget(MapObjectView target)
        {
            Target = target;

            CacheMonobehavior.CachedTransform.SetParent(Target.CacheMonobehavior.CachedTransform);
            CacheMonobehavior.CachedTransform.localPosition = Vector3.zero;
            CacheMonobehavior.CachedTransform.localEulerAngles = Vector3.zero;
            CacheMonobehavior.CachedTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// Runs after injection, so jMapObjectDependencies is already set when the sprite is looked
        /// up.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            SetMapObjectSprite();
        }

        protected virtual void LateUpdate()
        {
            if (Target == null)
            {
                return;
            }
            // Copying the queue every frame keeps the animation drawn in the same queue as its map
            // object, even after the target's queue changes.
            CacheMonobehavior.CachedRender.material.renderQueue = Target.CacheMonobehavior.CachedRender.material.renderQueue;
        }

        [Inject]
        public IMapObjectDependencies jMapObjectDependencies { get; set; }

        protected virtual void SetMapObjectSprite()
        {
            var spriteRender = gameObject.GetComponent<CustomSpriteRender>();

            // No sprite is applied when the object has no CustomSpriteRender or no sprite name; a
            // missing atlas texture also leaves the current sprite unchanged.
            if (spriteRender == null || string.IsNullOrEmpty(SpriteName))
            {
                return;
            }

            var texture2D = jMapObjectDependencies.GetSpriteAtlas(SpriteName);
            var mesh = jMapObjectDependencies.GetSpriteMesh(SpriteName);

            if (texture2D != null)
            {
                spriteRender.SetSpriteWithCustomMesh(texture2D, mesh);
            }
        }

        #region Pulls

        public object Clone()
        {
            return Instantiate(this);
        }

        public IObjectsPull pullSource{ get; set; }

        public void OnPop()
        {
            CacheMonobehavior.CachedGameObject.SetActive(true);
        }

        public void OnPush()
        {
            CacheMonobehavior.CachedGameObject.SetActive(false);
            // Clearing the target stops LateUpdate from touching the previous object while the
            // view waits in the pool.
            Target = null;
            CacheMonobehavior.CachedTransform.SetParent(null);
        }

        public void FreeObject()
        {
            if (pullSource != null)
            {
                pullSource.PushInstance(this);
            }
            else
            {
                DestroyObject();
            }
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }

        #endregion
    }

    public class ConstractAnimationsContainer : View, IConstractAnimationsContainer
    {
        [SerializeField]
        private List<ConstractAnimationView> _animationViewPrefabs;

        public List<ConstractAnimationView> AnimationViewPrefabs
        {
            get { return _animationViewPrefabs; }
            set { _animationViewPrefabs = value; }
        }

        private Dictionary<int, IObjectsPull> _animationPulls = new Dictionary<int, IObjectsPull>();

        public ConstractAnimationView GetAnimationView(int viewSize)
        {
            // Returns null for a size that has no prefab rather than throwing.
            return _animationPulls.ContainsKey(viewSize) ? (ConstractAnimationView)_animationPulls[viewSize].GetInstance() : null;
        }

        protected override void Awake()
        {
            base.Awake();

            // Two prefabs with the same ViewSize make Dictionary.Add throw, so each size must be
            // unique.
            foreach (var view in AnimationViewPrefabs)
            {
                var container = new MObjectsPull();
                container.InstanitePull(view, 0);
                _animationPulls.Add(view.ViewSize, container);
            }
        }
    }
}
