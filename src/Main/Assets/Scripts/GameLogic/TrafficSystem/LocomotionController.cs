/*
 * Keeps decorative traffic on the city roads in step with the road graph. Start builds one object
 * pool per locomotor prefab and subscribes to graph changes, construction-state switches and map
 * loads, each of which frees every live locomotor. After a graph change with more than four
 * reachable edges and build mode off, it scatters a random batch over the roads. It also starts a
 * timer coroutine that adds one car at the business sector each tick while the count stays below a
 * cap derived from road tiles and population.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using strange.extensions.mediation.impl;
using AllaVex.GameLogic.BuildingSystem;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.TrafficSystem
{
    public class LocomotionController : View, ILocomotionController
    {
        [Inject] public IRoadsGraph RoadsGraph { get; set; }
        [Inject] public SignalOnRoadsGraphChanged jSignalOnRoadsGraphChanged { get; set; }
        [Inject] public IInjectionBinder Binder { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public ICityPopulation jCityPopulation { get; set; }
        [Inject] public SignalOnConstracControllerChangeState jSignalOnConstracControllerChangeState { get; set; }
        [Inject] public IConstructionController jConstractController { get; set; }
        [Inject] public SignalLoadCityMapSequence jSignalLoadCityMapSequence { get; set; }
        [Inject] public SignalLoadPreviewCityMap jSignalLoadPreviewCityMap { get; set; }

        public int LocomotorsOnRoad
        {
            get { return _currentLocomotors.Count; }
        }

        /// <summary>
        /// Start creates one pool per entry, and each spawn picks a pool uniformly at random.
        /// </summary>
        public List<Locomotor> LocomotorsPrefabs;
        public float MaxSecondsBetweenNewCars = 60f;

        /// <summary>
        /// The cap is the smaller of road tiles times this value and population times
        /// LocomotorsPerPeople.
        /// </summary>
        public float LocomotorsPerRoadTile = 0.1f;
        public float LocomotorsPerPeople = 0.2f;

        private List<IObjectsPull> _locomotorPulls = new List<IObjectsPull>();
        private List<Locomotor> _currentLocomotors = new List<Locomotor>();

        private bool _isEnabledNewCarTimer;
        private bool _lastConstractControllerState;
        private CacheMonobehavior _cacheMonobehaviour;

        public CacheMonobehavior CacheMonobehavior
        {
            get { return _cacheMonobehaviour ?? (_cacheMonobehaviour = new CacheMonobehavior(this)); }
        }

        Coroutine jSpawnRutine;

        protected override void Start()
        {
            base.Start();
            jSignalOnRoadsGraphChanged.AddListener(OnRoadsGraphChanged);
            foreach (Locomotor locomotator in LocomotorsPrefabs)
            {
                IObjectsPull carPull = Binder.GetInstance<IObjectsPull>();
                carPull.InstanitePull(locomotator);
                _locomotorPulls.Add(carPull);
            }
            jSignalOnConstracControllerChangeState.AddListener(OnConstractControllerChangeState);

            jSignalLoadCityMapSequence.AddListener(OnLoadCityMapSequenceStart);
            jSignalLoadPreviewCityMap.AddListener(OnLoadCityMapSequenceStart);
        }

        private void OnConstractControllerChangeState(bool state)
        {
            // Repeated notifications of the same state are ignored, so the same state arriving
            // twice neither frees nor rebuilds twice.
            if (_lastConstractControllerState == state)
            {
                return;
            }
    
            _lastConstractControllerState = state;

            if (state)
            {
                // A true state clears all locomotors; false re-runs the graph-change handler to
                // repopulate.
                FreeAllCurrentLocomotors();
            }
            else
            {
                OnRoadsGraphChanged();
            }
        }

        private void OnLoadCityMapSequenceStart(LoadCityMapCommandData data)
        {
            FreeAllCurrentLocomotors();
        }

        private void OnRoadsGraphChanged()
        {
            // Freeing first means every graph change replaces the whole traffic population instead
            // of adjusting it.
            FreeAllCurrentLocomotors();
            // With four or fewer reachable edges, or in build mode, the roads stay empty and no
            // timer is started.
            if (RoadsGraph.ReachableEdges.Count <= 4 || jConstractController.IsBuildModeEnabled)
            {
                return;
            }
            int newLocomotorsCount = GetNewLocomotorsOnRoad();
            for (int i = 0; i < newLocomotorsCount; i++)
            {
                // The int overload of Random.Range excludes its upper bound, so the index stays
                // below the pool count.
                Locomotor newLocomotor = (Locomotor)_locomotorPulls[UnityEngine.Random.Range(0, _locomotorPulls.Count)].GetInstance();
                newLocomotor.CacheMonobehavior.CachedTransform.SetParent(CacheMonobehavior.CachedTransform);
                _currentLocomotors.Add(newLocomotor);
                newLocomotor.SignalOnExitAnimationEnd.AddListener(OnLocomotorExitFormSector);
                // Batch cars are placed at random spots on the graph, unlike timed spawns, which
                // start at the business sector.
                newLocomotor.SetLocomotorOnRoadRandom(RoadsGraph);
            }
            StartSpawnCycle();
        }

        private void FreeAllCurrentLocomotors()
        {
            for (int i = 0; i < _currentLocomotors.Count; i++)
            {
                _currentLocomotors[i].FreeObject();
            }
            _currentLocomotors.Clear();
        }

        private void StartSpawnCycle()
        {
            // Nothing in this class clears the flag, so the timer coroutine is started at most
            // once and later graph changes rely on it already running.
            if (!_isEnabledNewCarTimer)
            {
                _isEnabledNewCarTimer = true;
                if (jSpawnRutine != null) StopCoroutine(jSpawnRutine);
                jSpawnRutine = StartCoroutine(SpawnNewCarTimer());
            }
        }

        private int GetNewLocomotorsOnRoad()
        {
            float maxLocomotorsOnRoad = EvaluateMaxLocomotorsOnRoad();
            // Example: 40 road tiles give 4 and a population of 15 gives 3, so the cap is 3.
            // Random.Range(1, 3.0) returns a float in that range, and rounding yields 1, 2 or 3
            // cars.
            int newLocoCount = Mathf.RoundToInt(UnityEngine.Random.Range(1, maxLocomotorsOnRoad));
            return newLocoCount;
        }

        private float EvaluateMaxLocomotorsOnRoad()
        {
            // Counts road objects on the current map, not graph edges.
            int roadsCount = jGameManager.CurrentCityMap.FindAllMapObjects(MapObjectintTypes.Road).Count;
            float locomotorsBecauseRoads = roadsCount * LocomotorsPerRoadTile;
            float locomotorsBecausePopulation = jCityPopulation.GetTotalCityPopulation() * LocomotorsPerPeople;
            float result = Mathf.Min(locomotorsBecausePopulation, locomotorsBecauseRoads);
            return result;
        }

        private void OnLocomotorExitFormSector(Locomotor sender)
        {
            // Runs when a locomotor's exit animation ends; the locomotor leaves the tracked list
            // and returns to its pool.
            _currentLocomotors.Remove(sender);
            sender.FreeObject();
        }

        private IEnumerator SpawnNewCarTimer()
        {
            while (_isEnabledNewCarTimer)
            {
                // One bound is a float, so the float overload is used and the wait is any value
                // from 2 to MaxSecondsBetweenNewCars.
                yield return new WaitForSeconds(UnityEngine.Random.Range(2, MaxSecondsBetweenNewCars));
                SpawnNewCar();
            }
        }

        private void SpawnNewCar()
        {
            // Same gate as the graph-change handler. A skipped tick still lets the loop continue
            // to the next wait.
            if (RoadsGraph.ReachableEdges.Count <= 4 || jConstractController.IsBuildModeEnabled)
            {
                return;
            }
            // Adds at most one car per tick and only while below the cap, so traffic grows back
            // toward the cap after cars exit.
            if (EvaluateMaxLocomotorsOnRoad() > LocomotorsOnRoad)
            {
                Locomotor carInstance = (Locomotor)_locomotorPulls[UnityEngine.Random.Range(0, _locomotorPulls.Count)].GetInstance();
                _currentLocomotors.Add(carInstance);
                carInstance.SignalOnExitAnimationEnd.AddListener(OnLocomotorExitFormSector);
                carInstance.CacheMonobehavior.CachedTransform.SetParent(CacheMonobehavior.CachedTransform);
                carInstance.SetLocomotorOnRoadStart(jGameManager.CurrentCityMap.BusinessSectorId);
            }
        }
    }
}
