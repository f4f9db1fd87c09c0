/*
 * Spawns decorative traffic cars at random intervals after each city map load. Start builds one
 * object pool per prefab in CarsPrefabs and subscribes to the map-load signal. Each load returns
 * every live car to its pool and starts the spawn coroutine if it is not already running. The
 * coroutine waits a random delay, then takes a car from a randomly chosen pool, parents and scales
 * it, and plays a random animation. When the car's animation-end signal fires, the car leaves the
 * live list and is freed back to its pool.
 */
namespace AllaVex.GameLogic.TrafficSystem.VFX
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Assets.LanraRa.Utilities;
    using Assets.LanraRa.Utilities.Pulls;
    using AllaVex.GameLogic.GameManager.Controllers;
    using strange.extensions.injector.api;
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using Random = UnityEngine.Random;

    public class VFXCarsController : View
    {
        public List<VFXCar> CarsPrefabs = new List<VFXCar>();
        
        /// <summary>
        /// Max seconds for checking new car on the road.
        /// </summary>
        public float MaxSecondsBetweenNewCars = 60f;

        public int MaxCarsOnRoad = 25;

        private CacheMonobehavior _cacheMonobehaviour;

        /// <summary>
        /// Is start timerif  to create new car.
        /// </summary>
        private bool _isEnabledNewCarTimer = false;

        /// <summary>
        /// Cars currently on the road; SpawnNewCar fills it, and OnCarAnimationEnd or a map load
        /// empties it.
        /// </summary>
        private List<VFXCar> _currentLocomotors = new List<VFXCar>();

        /// <summary>
        /// One pool per entry of CarsPrefabs, in the same order, built in Start.
        /// </summary>
        private List<IObjectsPull> _locomotorPulls = new List<IObjectsPull>();

        public CacheMonobehavior CacheMonobehavior
        {
            // Created on first access and reused afterwards.
            get { return _cacheMonobehaviour ?? (_cacheMonobehaviour = new CacheMonobehavior(this)); }
        }
        
        [Inject]
        public IInjectionBinder Binder { get; set; }

        [Inject]
        public ITrafficManager jTrafficManager { get; set; }
        
        [Inject]
        public SignalOnFinishLoadCityMapSequence jSignalOnFinishLoadCityMapSequence { get; set; }

        private Action<VFXCar> _onCarAnimationEndAction;

        /// <summary>
        /// Corutine of check new car rutine.
        /// </summary>
        private Coroutine jSpawnRutine; 

        protected override void Start()
        {
            base.Start();
            // A single delegate instance, created once and added to every spawned car's
            // animation-end signal.
            _onCarAnimationEndAction = OnCarAnimationEnd;
            
            foreach (var VARIABLE in CarsPrefabs)
            {
                var multupool = Binder.GetInstance<IObjectsPull>();
                multupool.InstanitePull(VARIABLE);
                _locomotorPulls.Add(multupool);
            }
            
            jSignalOnFinishLoadCityMapSequence.AddListener(OnFinishLoadCity);
        }

        private void OnFinishLoadCity(LoadCityMapCommandData data)
        {
            foreach (var carMover in _currentLocomotors)
            {
                carMover.FreeObject();
            }
            _currentLocomotors.Clear();
            StartSpawnCycle();
        }

        private void StartSpawnCycle()
        {
            // Once the flag is set, later calls skip this block, so the coroutine started on the
            // first map load keeps running across later loads.
            if (!_isEnabledNewCarTimer)
            {
                _isEnabledNewCarTimer = true;
                if (jSpawnRutine != null)
                {
                    StopCoroutine(jSpawnRutine);
                }
                jSpawnRutine = StartCoroutine(SpawnNewCarTimer());
            }
        }

        private IEnumerator SpawnNewCarTimer()
        {
            while (_isEnabledNewCarTimer)
            {
                // Float Random.Range includes both ends, so with the default of 60 each wait is
                // between 2 and 60 seconds.
                yield return new WaitForSeconds(Random.Range(2f, MaxSecondsBetweenNewCars));
                SpawnNewCar();
            }
        }

        private void SpawnNewCar()
        {
            // Spawning stops only once the count is above the limit; with MaxCarsOnRoad at 25 a
            // spawn still happens at 25 cars, so up to 26 can be live.
            if (_currentLocomotors.Count>MaxCarsOnRoad)
            {
                return;
            }
            // Integer Random.Range excludes its upper bound, so any pool index from 0 to Count - 1
            // can be picked.
            var car = (VFXCar)_locomotorPulls[Random.Range(0, _locomotorPulls.Count)].GetInstance();
            _currentLocomotors.Add(car);
            car.SignalOnAnimationEnd.AddListener(_onCarAnimationEndAction);
           
            car.CacheMonobehavior.CachedTransform.SetParent(CacheMonobehavior.CachedTransform);
            // The scale is read from the traffic config on each spawn, so a config change applies
            // to cars spawned after it.
            car.CacheMonobehavior.CachedTransform.localScale = Vector3.one * jTrafficManager.TrafficConfig.LocomotorScaleFactor;
            car.PlayRandomAnimation();
        }

        private void OnCarAnimationEnd(VFXCar sender)
        {
            _currentLocomotors.Remove(sender);
            sender.FreeObject();
        }
    }
}
