/*
 * Runs vehicle and pedestrian traffic for one business sector's city map. When the map loads it
 * caches the sector's map view and subscribes to road add and remove events. It then builds the
 * road and sidewalk graphs and the traffic lights, and spawns pooled vehicles and citizens whose
 * numbers are capped by road tile count and city population. A true construction-state signal
 * clears all traffic; a false one refreshes the graphs if a road changed and regenerates traffic.
 * The flags _hasRoadChanged and _isTrafficGenerated keep refreshes, generation and clearing from
 * repeating, and a coroutine keeps adding vehicles at random intervals while the count is under
 * the cap.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TrafficSystem.Citizens;
using AllaVex.GameLogic.TrafficSystem.Graph;
using AllaVex.GameLogic.TrafficSystem.Lights;
using AllaVex.GameLogic.TrafficSystem.Road;
using AllaVex.StrangeIoC;
using AllaVex.Utils.Services;
using strange.extensions.injector.api;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem
{
	public class TrafficController : AViewMediator
	{
		/// <summary>
		/// Chooses which sector's map and traffic this controller owns. BusinessSectorId is derived
		/// from it on every access, and TrafficManager matches controllers against that id.
		/// </summary>
		[SerializeField]
		private BusinessSectorsTypes _sectorType = BusinessSectorsTypes.Town;
		public Id< IBusinessSector > BusinessSectorId
		{
			get { return _sectorType.GetBusinessSectorId(); }
		}

		[Inject]
		public IInjectionBinder					jBinder					{ get; set; }
		[Inject]
		public IGameManager						jGameManager			{ get; set; }
		[Inject]
		public IConstructionController			jConstractController	{ get; set; }
		[Inject]
		public ICityPopulation					jCityPopulation			{ get; set; }
		[Inject]
		public IRoutineRunner					jRoutineRunner			{ get; set; }
		[Inject]
		public ITrafficManager					jTrafficManager			{ get; set; }

		[Inject]
		public SignalLoadCityMapSequence		jSignalLoadCityMapSequence			{ get; set; }
		[Inject]
		public SignalOnFinishLoadCityMapSequence	jSignalOnFinishLoadCityMapSequence	{ get; set; }
		[Inject]
		public SignalOnConstructControllerChangeState	jSignalOnConstructControllerChangeState		{ get; set; }

		/// <summary>
		/// x is the shortest and y the longest wait in seconds between spawn attempts. A fresh
		/// value in this range is drawn before each attempt.
		/// </summary>
		[SerializeField]
		private Vector2			_locomotorSpawnIntervalRange	= new Vector2( 2, 60 );

		/// <summary>
		/// Vehicles allowed per road tile. The vehicle cap is the smaller of this limit and the
		/// population-based limit from _locomotorsPerPeople.
		/// </summary>
		[SerializeField]
		private float			_locomotorsPerRoadTile			= 0.1f;

		[SerializeField]
		private float			_locomotorsPerPeople			= 0.2f;

		[SerializeField]
		private List< Locomotor >		_locomotorPrefabs;
		/// <summary>
		/// Holds one pool per prefab, in the same order as _locomotorPrefabs, and is filled in
		/// OnRegister. GetRandomLocomotor picks from this list by random index.
		/// </summary>
		private readonly List< IObjectsPull >		_locomotorPools = new List< IObjectsPull >();

		/// <summary>
		/// Tracks every vehicle handed out by GetRandomLocomotor. It is used for the spawn cap
		/// check and for freeing all vehicles at once.
		/// </summary>
		private readonly List< Locomotor >		_currentLocomotors = new List< Locomotor >();

		private RoadsGraph		_roadsGraph;
		private IPathFinder< RoadGraphNode, RoadGraphEdge > _roadPathFinder;

		/// <summary>
		/// Citizen cap is min(road tiles * this, population * _citizensWalkingPercent).
		/// </summary>
		[SerializeField]
		[Range(0, 5)]
		private float			_citizensWalkingPerRoadTile = 0.2f;
		
		[SerializeField]
		[Range(0, 1)]
		private float			_citizensWalkingPercent		= 0.1f;

		[SerializeField]
		private List< CitizenView >	_citizenPrefabs;
		private readonly List< IObjectsPull >		_citizenPools = new List< IObjectsPull >();

		private readonly List< CitizenView >		_currentCitizens = new List< CitizenView >();

		private SidewalkGraph	_sidewalkGraph;
		private IPathFinder< SidewalkVertex, SidewalkEdge > _sidewalkPathFinder;
		private readonly List< TrafficLights >		_trafficLights = new List< TrafficLights >();

		private CityMapView			_mapView;
		private TrafficConfig		_trafficConfig;
		private CacheMonobehavior	_cacheMonobehaviour;
		
		private Coroutine			_locomotorSpawnRutine;

		/// <summary>
		/// Set on any road add or remove and cleared after a build or refresh, so UpdateGraphs does
		/// work only after roads actually changed.
		/// </summary>
		private bool				_hasRoadChanged;
		/// <summary>
		/// Guards GenerateTraffic and ClearTraffic so each runs only once per cycle.
		/// </summary>
		private bool				_isTrafficGenerated;

		/// <summary>
		/// Creates both graphs and their random path finders. _hasRoadChanged starts true, so the
		/// first UpdateGraphs refreshes even if BuildGraphs has not run.
		/// </summary>
		protected override void PreRegister()
		{
			_cacheMonobehaviour			= new CacheMonobehavior( this );

			_roadsGraph				= new RoadsGraph();
			_roadPathFinder			= new RandomPathFinder< RoadGraphNode, RoadGraphEdge >();

			_sidewalkGraph			= new SidewalkGraph();
			_sidewalkPathFinder		= new RandomPathFinder< SidewalkVertex, SidewalkEdge >();

			_hasRoadChanged			= true;
			_isTrafficGenerated		= false;
		}

		/// <summary>
		/// Makes one pool per vehicle prefab and one per citizen prefab from the injection binder.
		/// It then subscribes the three map and construction signals, which OnRemove unsubscribes.
		/// </summary>
		protected override void OnRegister()
		{
			_trafficConfig = jTrafficManager.TrafficConfig;

			foreach ( var prefab in _locomotorPrefabs )
			{
				var pull = jBinder.GetInstance< IObjectsPull >();
				pull.InstanitePull( prefab );
				_locomotorPools.Add( pull );
			}

			foreach ( var prefab in _citizenPrefabs )
			{
				var pull = jBinder.GetInstance< IObjectsPull >();
				pull.InstanitePull( prefab );
				_citizenPools.Add( pull );
			}

			jSignalLoadCityMapSequence.AddListener( OnLoadCityMapSequence );
			jSignalOnFinishLoadCityMapSequence.AddListener( OnFinishLoadCityMapSequence );
			jSignalOnConstructControllerChangeState.AddListener( OnConstractControllerChangeState );
		}

		/// <summary>
		/// Road grid listeners are added only when the map finishes loading, so the null checks
		/// cover a controller removed before any map was loaded.
		/// </summary>
		protected override void OnRemove()
		{
			ClearTraffic();

			if ( this._mapView != null && _mapView.RoadGrid != null )
			{
				_mapView.RoadGrid.OnRoadViewAddedSignal.RemoveListener( OnRoadViewAdded );
				_mapView.RoadGrid.OnRoadViewRemovedSignal.RemoveListener( OnRoadViewRemoved );
			}

			jSignalLoadCityMapSequence.RemoveListener( OnLoadCityMapSequence );
			jSignalOnFinishLoadCityMapSequence.RemoveListener( OnFinishLoadCityMapSequence );
			jSignalOnConstructControllerChangeState.RemoveListener( OnConstractControllerChangeState );
		}

		/// <summary>
		/// Only caches the map view and moves this object to the map's position.
		/// OnFinishLoadCityMapSequence depends on _mapView having been set here first.
		/// </summary>
		private void OnLoadCityMapSequence( LoadCityMapCommandData data )
		{
			_mapView = jGameManager.GetMapView( BusinessSectorId );
			transform.position = _mapView.transform.position;
		}

		private void OnFinishLoadCityMapSequence( LoadCityMapCommandData data )
		{
			_mapView.RoadGrid.OnRoadViewAddedSignal.AddListener( OnRoadViewAdded );
			_mapView.RoadGrid.OnRoadViewRemovedSignal.AddListener( OnRoadViewRemoved );

			BuildGraphs();
			GenerateTraffic();
		}

		/// <summary>
		/// True clears all traffic. False refreshes the graphs, if roads changed, and generates
		/// traffic again.
		/// </summary>
		private void OnConstractControllerChangeState( bool state )
		{
			if ( state )
			{
				ClearTraffic();
			}
			else
			{
				UpdateGraphs();
				GenerateTraffic();
			}
		}
		
		/// <summary>
		/// Updates both graphs one road at a time and marks a change so that the next UpdateGraphs
		/// also rebuilds the traffic lights.
		/// </summary>
		private void OnRoadViewAdded( RoadMapObjectView roadView )
		{
			_roadsGraph.AddRoadView( roadView );
			_sidewalkGraph.AddRoadView( roadView );

			_hasRoadChanged = true;
		}

		private void OnRoadViewRemoved( RoadMapObjectView roadView )
		{
			_roadsGraph.RemoveRoadView( roadView );
			_sidewalkGraph.RemoveRoadView( roadView );

			_hasRoadChanged = true;
		}

		/// <summary>
		/// Full rebuild from the current road grid. Traffic is cleared first because every spawned
		/// vehicle holds a reference to _roadsGraph.
		/// </summary>
		private void BuildGraphs()
		{
			ClearTraffic();
			
			_roadsGraph.Build( _mapView.RoadGrid, _trafficConfig );
			_sidewalkGraph.Build( _mapView.RoadGrid, _trafficConfig );

			UpdateTrafficLights();
			_hasRoadChanged = false;
		}

		private void UpdateGraphs()
		{
			if ( !_hasRoadChanged )
			{
				return;
			}

			_roadsGraph.Refresh();
			_sidewalkGraph.Refresh();

			UpdateTrafficLights();
			_hasRoadChanged = false;
		}

		/// <summary>
		/// Repeated calls do nothing until ClearTraffic resets the flag. For example, a false
		/// construction signal right after the map finishes loading does not spawn a second set.
		/// </summary>
		private void GenerateTraffic()
		{
			if ( _isTrafficGenerated )
			{
				return;
			}

			GenerateLocomotors();
			GenerateCitizens();
			_isTrafficGenerated = true;
		}

		private void ClearTraffic()
		{
			if ( !_isTrafficGenerated )
			{
				return;
			}

			FreeAllCurrentLocomotors();
			FreeAllCurrentCitizens();

			_isTrafficGenerated = false;
		}

		/// <summary>
		/// Frees each tracked vehicle and empties the list. It also stops the spawn coroutine, so
		/// no new vehicle appears after a clear.
		/// </summary>
		private void FreeAllCurrentLocomotors()
		{
			for ( int i = 0; i < _currentLocomotors.Count; ++i )
			{
				_currentLocomotors[ i ].FreeObject();
			}

			_currentLocomotors.Clear();

			if ( _locomotorSpawnRutine != null )
			{
				StopCoroutine( _locomotorSpawnRutine );
				_locomotorSpawnRutine = null;
			}
		}

		/// <summary>
		/// With four or fewer reachable road vertices, no vehicles are placed and no spawn routine
		/// starts. This first batch is placed at random road positions, while later spawns use
		/// SetLocomotorOnRoadStart.
		/// </summary>
		private void GenerateLocomotors()
		{
			FreeAllCurrentLocomotors();

			if ( _roadsGraph.ReachableVertices.Count <= 4 )
			{
				return;
			}

			int locomotorsOnRoad = GetNewLocomotorsOnRoad();
			for ( int i = 0; i < locomotorsOnRoad; i++ )
			{
				Locomotor locomotor = GetRandomLocomotor();
				locomotor.SetLocomotorOnRoadRandom( _roadsGraph );
			}

			_locomotorSpawnRutine = StartCoroutine( StartLocomotorSpawnRoutine() );
		}

		/// <summary>
		/// Example: 50 road tiles give 50 * 0.1 = 5, and a population of 100 gives 100 * 0.2 = 20,
		/// so the cap is 5. Random.Range(1f, 5f) might return 3.6, which rounds to 4 vehicles.
		/// </summary>
		private int GetNewLocomotorsOnRoad()
		{
			float maxLocomotorsOnRoad = EvaluateMaxLocomotorsOnRoad();
			int locomotorsOnRoad = Mathf.RoundToInt( Random.Range( 1f, maxLocomotorsOnRoad ) );
			return locomotorsOnRoad;
		}

		/// <summary>
		/// Recomputed on every call from the current road count and population, so the cap follows
		/// construction and population changes.
		/// </summary>
		private float EvaluateMaxLocomotorsOnRoad()
		{
			int maxLocomotorsOnRoad = jGameManager.GetMap( BusinessSectorId ).FindAllMapObjects( MapObjectintTypes.Road ).Count;
			float maxLocomotorsOnRoadFloat = maxLocomotorsOnRoad * _locomotorsPerRoadTile;
			
			float totalCityPopulation = jCityPopulation.GetTotalCityPopulation() * _locomotorsPerPeople;
			float maxLocomotorsOnCity = Mathf.Min( totalCityPopulation, maxLocomotorsOnRoadFloat );
			
			return maxLocomotorsOnCity;
		}

		/// <summary>
		/// GetRandomLocomotor attaches this handler to each vehicle's exit-animation signal. It
		/// removes the vehicle from the tracked list before freeing it.
		/// </summary>
		private void OnLocomotorExitFormSector( Locomotor sender )
		{
			_currentLocomotors.Remove( sender );
			sender.FreeObject();
		}

		/// <summary>
		/// Loops forever and ends only through StopCoroutine in FreeAllCurrentLocomotors.
		/// </summary>
		private IEnumerator StartLocomotorSpawnRoutine()
		{
			while ( true )
			{
				yield return new WaitForSeconds( Random.Range( _locomotorSpawnIntervalRange.x, _locomotorSpawnIntervalRange.y ) );

				SpawnLocomotor();
			}
		}

		/// <summary>
		/// Each tick adds at most one vehicle, and only while the cap is above the current count.
		/// With a cap of 5 and 5 vehicles on the road, nothing spawns.
		/// </summary>
		private void SpawnLocomotor()
		{
			if ( _roadsGraph.ReachableVertices.Count <= 4 || jConstractController.IsBuildModeEnabled )
			{
				return;
			}

			if ( EvaluateMaxLocomotorsOnRoad() > _currentLocomotors.Count )
			{
				var locomotor = GetRandomLocomotor();

				locomotor.SetLocomotorOnRoadStart( BusinessSectorId );
			}
		}

		/// <summary>
		/// Picks a pool uniformly at random, then sets the vehicle's sector, graph, path finder,
		/// parent and scale. It subscribes the exit handler and records the vehicle before
		/// returning it.
		/// </summary>
		private Locomotor GetRandomLocomotor()
		{
			var randomIndex	= Random.Range( 0, _locomotorPools.Count );
			var instance	= (Locomotor)_locomotorPools[ randomIndex ].GetInstance();
			
			instance.BusinessSectorId	= BusinessSectorId;
			instance.RoadsGraph		= _roadsGraph;
			instance.PathFinder		= _roadPathFinder;
			instance.CacheMonobehavior.CachedTransform.SetParent( _cacheMonobehaviour.CachedTransform );
			instance.CacheMonobehavior.CachedTransform.localScale = Vector3.one * _trafficConfig.LocomotorScaleFactor;
			
			instance.SignalOnExitAnimationEnd.AddListener( OnLocomotorExitFormSector );
			
			_currentLocomotors.Add( instance );

			return instance;
		}

		private void FreeAllCurrentCitizens()
		{
			for ( int i = 0; i < _currentCitizens.Count; ++i )
			{
				_currentCitizens[ i ].FreeObject();
			}

			_currentCitizens.Clear();
		}

		/// <summary>
		/// The loop compares an int counter with a float cap, so the count is rounded up. A cap of
		/// 2.4 spawns 3 citizens (i = 0, 1, 2). Unlike vehicles, there is no random count and no
		/// respawn routine.
		/// </summary>
		private void GenerateCitizens()
		{
			FreeAllCurrentCitizens();

			if ( _sidewalkGraph.ReachableVertices.Count <= 4 )
			{
				return;
			}

			float maxCitizens = EvaluateMaxCitizensWalking();

			for ( int i = 0; i < maxCitizens; i++ )
			{
				var citizen = GetRandomCitizenView();

				citizen.Init( _sidewalkGraph, _sidewalkPathFinder );
			}
		}
		
		/// <summary>
		/// Parents the citizen to this controller's transform and scales it by CitizenScaleFactor
		/// before tracking it.
		/// </summary>
		private CitizenView GetRandomCitizenView()
		{
			var randomCitizenIndex	= Random.Range( 0, _citizenPools.Count );
			var citizen				= (CitizenView)_citizenPools[ randomCitizenIndex ].GetInstance();
			
			citizen.CacheMonobehavior.CachedTransform.SetParent( transform );
			citizen.CacheMonobehavior.CachedTransform.localScale = Vector3.one * _trafficConfig.CitizenScaleFactor;
			
			_currentCitizens.Add( citizen );
			
			return citizen;
		}
		
		/// <summary>
		/// Example: 40 road tiles give 40 * 0.2 = 8, and a population of 50 gives 50 * 0.1 = 5, so
		/// at most 5 citizens walk.
		/// </summary>
		private float EvaluateMaxCitizensWalking()
		{
			int maxCitizensWalking = jGameManager.GetMap( BusinessSectorId ).FindAllMapObjects( MapObjectintTypes.Road ).Count;
			float maxCitizensWalkingFloat = maxCitizensWalking * _citizensWalkingPerRoadTile;
			
			float totalCityPopulation = jCityPopulation.GetTotalCityPopulation() * _citizensWalkingPercent;
			float maxCitizensOnCity = Mathf.Min( totalCityPopulation, maxCitizensWalkingFloat );
			
			return maxCitizensOnCity;
		}
		
		/// <summary>
		/// Stops and discards all existing lights, then makes a new set. A crossroad with 4
		/// adjacent crossroads, or with 3 when its tile is not an Intersection, gets no lights.
		/// Every other crossroad gets a TrafficLights object that collects the road node and
		/// sidewalk vertex on each side whose neighbour exists and is not itself a crossroad. The
		/// object is then started with the configured durations.
		/// </summary>
		private void UpdateTrafficLights()
		{
			ClearTrafficLights();

			var crossraods = _mapView.RoadGrid.Crossroads;

			if ( crossraods == null )
			{
				return;
			}

			foreach ( var crossroad in crossraods )
			{
				var adjacents = crossroad.AdjacentCrossroadsCount;
				
				if ( adjacents == 4 || ( adjacents == 3 && crossroad.RoadTileType != RoadTileType.Intersection ) )
				{
					continue;
				}

				var trafficLights = new TrafficLights( crossroad );

				// Both maps are indexed by Directions below. This assumes each side with a
				// non-crossroad neighbour has a vertex in both graphs at this map position.
				var roadVertices = _roadsGraph.GetVerticesByMapPosition( crossroad.MapObjectPosition );
				var sidewlkVertices = _sidewalkGraph.GetVerticesByMapPosition( crossroad.MapObjectPosition );

				if ( crossroad.Adjacent.ContainsKey( Directions.LeftBottom ) && !crossroad.Adjacent[ Directions.LeftBottom ].RoadTileType.IsCrossroads() )
				{
					trafficLights.AddRoadNode( roadVertices[ Directions.LeftBottom ] );
					trafficLights.AddSidewalkVertex( sidewlkVertices[ Directions.LeftBottom ] );
				}

				if ( crossroad.Adjacent.ContainsKey( Directions.LeftTop ) && !crossroad.Adjacent[ Directions.LeftTop ].RoadTileType.IsCrossroads() )
				{
					trafficLights.AddRoadNode( roadVertices[ Directions.LeftTop ] );
					trafficLights.AddSidewalkVertex( sidewlkVertices[ Directions.LeftTop ] );
				}
				
				if ( crossroad.Adjacent.ContainsKey( Directions.RightTop ) && !crossroad.Adjacent[ Directions.RightTop ].RoadTileType.IsCrossroads() )
				{
					trafficLights.AddRoadNode( roadVertices[ Directions.RightTop ] );
					trafficLights.AddSidewalkVertex( sidewlkVertices[ Directions.RightTop ] );
				}
				
				if ( crossroad.Adjacent.ContainsKey( Directions.RightBottom ) && !crossroad.Adjacent[ Directions.RightBottom ].RoadTileType.IsCrossroads() )
				{
					trafficLights.AddRoadNode( roadVertices[ Directions.RightBottom ] );
					trafficLights.AddSidewalkVertex( sidewlkVertices[ Directions.RightBottom ] );
				}

				_trafficLights.Add( trafficLights );

				trafficLights.Start( jRoutineRunner, _trafficConfig );
			}
		}

		/// <summary>
		/// Each light is stopped through the routine runner before the list is emptied.
		/// </summary>
		public void ClearTrafficLights()
		{
			foreach ( var trafficLight in _trafficLights )
			{
				trafficLight.Stop( jRoutineRunner );
			}

			_trafficLights.Clear();
		}
		
		/// <summary>
		/// Draws gizmos only in play mode. Road vertices are red spheres, and road edges are green
		/// lines with a small cube at the end vertex. Exit vertices get a larger yellow sphere and
		/// entry vertices a larger blue one. Road gizmos are lifted 0.2 units above sidewalk gizmos
		/// so the two layers stay apart.
		/// </summary>
		private void OnDrawGizmosSelected()
		{
			if ( !Application.isPlaying )
			{
				return;
			}

			var parentPos = transform.position;
			var offset = new Vector3( 0, 0.2f, 0 ) + parentPos;

			foreach ( var node in _roadsGraph.Vertices )
			{
				Gizmos.color = new Color( 1.0f, 0.1f, 0.1f, 0.6f );
				Gizmos.DrawWireSphere( node.WorldPosition + offset, 0.05f );
			}

			foreach ( var edge in _roadsGraph.Edges )
			{
				Gizmos.color = new Color( 0.0f, 1f, 0.1f, 0.6f );
				var start	= edge.Start.WorldPosition + offset;
				var end		= edge.End.WorldPosition + offset;
				Gizmos.DrawLine( start, end );
				Gizmos.DrawCube( end, new Vector3( 0.025f, 0.025f, 0.025f ) );
			}

			Gizmos.color = new Color( 1f, 1f, 0.0f, 0.6f );
			Gizmos.DrawWireSphere( _roadsGraph.CityExitVertex.WorldPosition + offset, 0.1f );
			Gizmos.color = new Color( 0.0f, 0.5f, 1.0f, 0.6f );
			Gizmos.DrawWireSphere( _roadsGraph.CityEnterVertex.WorldPosition + offset, 0.1f );

			foreach ( var node in _sidewalkGraph.Vertices )
			{
				Gizmos.color = new Color( 0.0f, 0.9f, 0f, 0.9f );
				Gizmos.DrawWireSphere( node.WorldPosition + parentPos, 0.05f );
			}

			foreach ( var edge in _sidewalkGraph.Edges )
			{
				Gizmos.color = new Color( 1.0f, 0.1f, 0.1f, 0.9f );
				var start	= edge.Start.WorldPosition + parentPos;
				var end		= edge.End.WorldPosition + parentPos;
				Gizmos.DrawLine( start, end );
				Gizmos.DrawCube( end, new Vector3( 0.025f, 0.025f, 0.025f ) );
			}

			Gizmos.color = new Color( 1f, 1f, 0.0f, 0.6f );
			Gizmos.DrawWireSphere( _sidewalkGraph.CityExitVertex.WorldPosition + parentPos, 0.1f );
			Gizmos.color = new Color( 0.0f, 0.5f, 1.0f, 0.6f );
			Gizmos.DrawWireSphere( _sidewalkGraph.CityEnterVertex.WorldPosition + parentPos, 0.1f );
		}
	}
}
