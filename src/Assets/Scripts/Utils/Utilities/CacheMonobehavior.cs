/*
 * Lazily looks up and stores components of one Component's GameObject so that repeated access
 * avoids new GetComponent calls. Fixed properties cover the transform, renderer, rigidbodies and
 * the GameObject. GetCacheComponent keeps any other type in a dictionary keyed by type, filling it
 * through AddCacheComponent on a miss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LanraRa.Utilities {
    public class CacheMonobehavior {
        
        private Transform _cachedTransform;

        private Renderer _cachedRenderer;
        private Rigidbody _cachedRigidbody;
        private Rigidbody2D _cachedRigidbody2D;

        private readonly Dictionary<Type, Component> _cachedComponents;

        private readonly Component _cachedMono;
        private GameObject _cachedGameObject;

        public CacheMonobehavior([JetBrains.Annotations.NotNull] Component mono) {
            if (mono == null)
                throw new ArgumentNullException("mono");

            _cachedMono = mono;
            _cachedComponents = new Dictionary<Type, Component>();
        }

        public virtual Transform CachedTransform {
            // Because of the ?? check, a lookup that found nothing stores null and is repeated on
            // the next access.
            get { return _cachedTransform ?? (_cachedTransform = _cachedMono.transform); }
        }
        public virtual Renderer CachedRender {
            get { return _cachedRenderer ?? (_cachedRenderer = _cachedMono.GetComponent<Renderer>()); }
        }
        public virtual Rigidbody CachedRigidbody {
            get { return _cachedRigidbody ?? (_cachedRigidbody = _cachedMono.GetComponent<Rigidbody>()); }
        }
        public virtual Rigidbody2D CachedRigidbody2D {
            get { return _cachedRigidbody2D ?? (_cachedRigidbody2D = _cachedMono.GetComponent<Rigidbody2D>()); }
        }
        public virtual GameObject CachedGameObject {
            get { return _cachedGameObject ?? (_cachedGameObject = _cachedMono.gameObject); }
        }

        /// <summary>
        /// Получить компонент запрошенного типа
        /// </summary>
        /// <typeparam name="T">Тип компонента</typeparam>
        /// <returns>Возвращает найденный компонент</returns>
        protected virtual T AddCacheComponent<T>() where T : Component {
            // A type already in the dictionary gets a warning, after which Dictionary.Add throws.
            // GetCacheComponent never reaches this because it checks the key first.
            if (_cachedComponents.ContainsKey(typeof (T))) {
                Debug.LogWarning(string.Format("You can't cached component {0} twice!", typeof(T)));
            }

            var component = _cachedMono.GetComponent<T>();

            // A missing component is returned as null and not stored, so each later request
            // searches again.
            if (component == null)
                return null;

            _cachedComponents.Add(typeof(T), component);

            return component;
        }

        /// <summary>
        /// Получить компонент запрошенного типа
        /// </summary>
        /// <typeparam name="T">Тип компонента</typeparam>
        /// <returns>Возвращает найденный компонент</returns>
        public virtual T GetCacheComponent<T>() where T : Component {
            // The first GetCacheComponent<Collider>() searches and stores the result; later calls
            // return it straight from the dictionary.
            return _cachedComponents.ContainsKey(typeof (T)) 
                ? (_cachedComponents[typeof (T)] as T) 
                : AddCacheComponent<T>();
        }
    }
}
