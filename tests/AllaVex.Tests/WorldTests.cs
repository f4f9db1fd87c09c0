using AllaVex.Engine.EnviromentMap;
using AllaVex.Engine.Utilities.AssetBundles.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.FX;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TrafficSystem.Graph;
using AllaVex.GameServer;
using Assets.LanraRa.GeneratedTileMap;
using Assets.LanraRa.Utilities;
using UnityEngine;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The world around the city: the global city map, the clouds, the ground grid, the terrain and the bundles, the traffic.</summary>
	[Collection("GameServer")]
	public class WorldTests
	{
		private static readonly Id<IBusinessSector> Town = BusinessSectorsTypes.Town.GetBusinessSectorId();
		private static readonly Id<IBusinessSector> Heavy = BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId();

		private readonly GameServerFixture _server;

		public WorldTests(GameServerFixture server)
		{
			_server = server;
			_server.State.Reset();
			PlayerLoopHost.Reset();
		}

		private static T Get<T>() => AllaVexGameContext.InjectionBinder.GetInstance<T>();

		private static bool Start()
		{
			new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>();
			var finished = false;
			Get<FinishApplicationInitSignal>().AddOnce(() => finished = true);
			return PlayerLoopHost.RunUntil(() => finished, 60);
		}

		private System.Text.Json.Nodes.JsonObject Stored(int sector, int logicType) =>
			(System.Text.Json.Nodes.JsonObject)_server.State.Map(sector)["map_buildings"]!.AsArray()
				.First(b => GameState.Int(b!["building_logic_type"]) == logicType)!;

		[Fact]
		public void TheGlobalCityMapLoadsWithThePlayersCityItsIntercityRoadAndPowerStation()
		{
			Assert.True(Start());
			var manager = Get<IGameManager>();
			var global = manager.GlobalCityMap;

			var storedIds = _server.State.Map(0)["map_buildings"]!.AsArray().Select(b => GameState.Int(b!["building_map_id"])).OrderBy(i => i);
			Assert.Equal(storedIds, global.MapObjects.Select(o => o.MapID.Value).OrderBy(i => i));
			Assert.Equal(Get<IPlayerProfile>().UserCity.Id, global.UserCityId);
			Assert.Equal(GameState.Int(Stored(0, (int)MapObjectintTypes.PowerStation)["building_map_id"]), global.PowerStation.MapID.Value);
			Assert.Equal(GameState.Int(Stored(0, (int)MapObjectintTypes.IntercityRoad)["building_map_id"]), global.IntercityRoad.MapID.Value);
			Assert.All(global.MapObjects, o => Assert.Equal(BusinessSectorsTypes.Global.GetBusinessSectorId(), o.SectorId));

			// the global map's view shows them, and the open intercity road leaves the heavy industry open
			Assert.Same(global.PowerStation, manager.GlobalCityMapView.PowerStationView.MapObjectModel);
			Assert.Same(global.IntercityRoad, manager.GlobalCityMapView.IntercityRoadView.MapObjectModel);
			Assert.False(manager.IsSectorLocked(Heavy));
		}

		[Fact]
		public void TheLoaderCloudsShowWhileTheGameStartsAndHideWhenItHasLoaded()
		{
			new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>();
			var events = new List<string>();
			Get<SignalPreloaderCloudShowEnded>().AddListener(() => events.Add("shown"));
			Get<SignalPreloaderCloudHideStarted>().AddListener(() => events.Add("hiding"));
			Get<SignalPreloaderCloudHideEnded>().AddListener(() => events.Add("hidden"));
			Get<SignalShowMapClouds>().AddListener(s => events.Add("clouds over " + s));
			Get<SignalRemoveMapClouds>().AddListener(s => events.Add("clouds off " + s));
			Get<FinishApplicationInitSignal>().AddListener(() => events.Add("started"));
			var coveredAtStart = false;
			Get<FinishApplicationInitSignal>().AddListener(() => coveredAtStart = Get<AllaVex.Engine.UI.IUIManager>().IsPreloaderCloudsActive);

			Assert.True(PlayerLoopHost.RunUntil(() => events.Contains("hidden"), 60), string.Join(", ", events));

			Assert.Equal(new[] { "shown", "clouds off HeavyIndustry", "started", "hiding", "hidden" }, events.Distinct());
			Assert.True(coveredAtStart);
			Assert.False(Get<AllaVex.Engine.UI.IUIManager>().IsPreloaderCloudsActive);
		}
		[Fact]
		public void ALockedIntercityRoadKeepsTheHeavyIndustryUnderCloudsUntilTheTutorialHasItRepaired()
		{
			Stored(0, (int)MapObjectintTypes.IntercityRoad)["lock"] = true;
			new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>();
			var clouds = new List<string>();
			Get<SignalShowMapClouds>().AddListener(s => clouds.Add("over " + s));
			Get<SignalRemoveMapClouds>().AddListener(s => clouds.Add("off " + s));
			var finished = false;
			Get<FinishApplicationInitSignal>().AddOnce(() => finished = true);
			Assert.True(PlayerLoopHost.RunUntil(() => finished, 60));

			var manager = Get<IGameManager>();
			Assert.True(manager.GlobalCityMap.IntercityRoad.IsLocked);
			Assert.True(manager.IsSectorLocked(Heavy));
			Assert.Equal(new[] { "over HeavyIndustry" }, clouds);

			// the tutorial's repair panel reports the intercity road repaired: its view takes the clouds off
			var road = manager.GlobalCityMap.IntercityRoad;
			Get<SignalOnBuildingRepaired>().Dispatch(road.ObjectTypeID, road.MapID);
			Assert.Equal(new[] { "over HeavyIndustry", "off HeavyIndustry" }, clouds);
		}

		[Fact]
		public void TheTownsGroundGridIsATileMapOfTheCitysSizeInChunksShownWhileBuilding()
		{
			Assert.True(Start());
			var town = Get<IGameManager>().GetMap(Town);
			var drawer = GridDrawer.Instance;
			var tileMap = drawer.GetComponent<TileMapMulti>();

			Assert.NotNull(tileMap);
			Assert.Equal(town.CityGrid.Width, tileMap.TilesPerGridX);
			Assert.Equal(town.CityGrid.Height, tileMap.TilesPerGridY);
			var chunks = drawer.GetComponentsInChildren<Chunk>(true);
			var expected = Mathf.CeilToInt(town.CityGrid.Width / (float)drawer.TilesPerChunkX) * Mathf.CeilToInt(town.CityGrid.Height / (float)drawer.TilesPerChunkY);
			Assert.Equal(expected, chunks.Length);
			Assert.All(chunks, c => Assert.Equal(drawer.TilesPerChunkX * drawer.TilesPerChunkY * 4, c.GetComponent<MeshFilter>().mesh.vertexCount));

			// hidden on the map; the construction mode shows it and leaving it hides it again
			Assert.False(drawer.gameObject.activeSelf);
			Get<SignalOnConstructControllerChangeState>().Dispatch(true);
			Assert.True(drawer.gameObject.activeSelf);
			Get<SignalOnConstructControllerChangeState>().Dispatch(false);
			Assert.False(drawer.gameObject.activeSelf);
		}

		[Fact]
		public void TheTerrainAndBuildingBundlesAreLookedUpFromTheirBalanceDataAndNoArtLeavesThemBlank()
		{
			Assert.True(Start());

			// the terrain's tiles: the pattern of the balance data, by sector, tile and depth, with its version
			var url = Get<ITileMapData>().GetTileMapUrl(1, 2, out var version);
			Assert.Equal(GameServerFixture.Url + "/bundles/tiles/android/0/2_1?v1", url);
			Assert.Equal(1, version);

			// the terrain's quads of the least depth were all asked for and came back blank (no art): the terrain is loaded
			var terrain = (EnviromentMapController)Get<IEnviromentMapController>();
			var quads = terrain.EnviromentMapMipsTree.DepthQuads[terrain.Settings.MinDepth];
			Assert.Equal(terrain.Settings.MinHorizontalQuads * terrain.Settings.MinVerticalQuads, quads.Count);
			Assert.All(quads, q => Assert.Null(q.QuadTexture));

			// the buildings' bundles: each map object type's own (none to load: "?v0"), the sector's common bundle
			var bundles = Get<IMapObjectsAssetBundlesData>();
			Assert.Equal("?v0", bundles.GetById(new Id<IMapObjectType>(1)).AssetBundleURL);
			var common = bundles.GetCommonBundles("multisector");
			Assert.Single(common);
			Assert.EndsWith("?v" + common[0].AssetBundleVersion, common[0].AssetBundleURL);
			Assert.True(Get<IBuildingsPrefabManager>().IsLoadedPrefabs);
		}
		/// <summary>A corner of a road tile at a world position, and the one-way lanes between them (as RoadsGraph keeps them).</summary>
		private sealed class Corner : IVertex
		{
			public Corner(float x, float z) => WorldPosition = new Vector3(x, 0f, z);
			public Vector3 WorldPosition { get; }
		}

		private sealed class Lane : IEdge<Corner>
		{
			public Lane(Corner start, Corner end) { End = end; Length = Vector3.Distance(start.WorldPosition, end.WorldPosition); }
			public Corner End { get; }
			public float Length { get; }
		}

		private sealed class Lanes : IGraph<Corner, Lane>
		{
			private readonly Dictionary<Corner, IList<Lane>> _out = new Dictionary<Corner, IList<Lane>>();
			public Lanes Add(Corner start, Corner end)
			{
				if (!_out.TryGetValue(start, out var lanes)) _out[start] = lanes = new List<Lane>();
				lanes.Add(new Lane(start, end));
				return this;
			}
			public IList<Lane> GetEdges(Corner start) => _out.TryGetValue(start, out var lanes) ? lanes : null;
		}

		[Fact]
		public void TheShortestWayIsFoundAlongTheLanesAndNoneWhereTheRoadsDoNotJoin()
		{
			// a square of roads: a-b-c the short way, a-d-e-c the long way round; f is a lone road with no lane out
			Corner a = new Corner(0, 0), b = new Corner(1, 0), c = new Corner(2, 0), d = new Corner(0, 1), e = new Corner(2, 1), f = new Corner(5, 5);
			var lanes = new Lanes().Add(a, d).Add(d, e).Add(e, c).Add(a, b).Add(b, c).Add(c, a);
			var finder = new ShortestPathFinder<Corner, Lane>();

			Assert.Equal(new[] { a, b, c }, finder.FindPath(a, c, lanes));
			// the lanes are one-way: back from c only by its own lane
			Assert.Equal(new[] { c, a, d }, finder.FindPath(c, d, lanes));
			// not joined: no way to the lone road, and none out of it
			Assert.Null(finder.FindPath(a, f, lanes));
			Assert.Null(finder.FindPath(f, a, lanes));
			// a wandering car's way still ends where it is sent when one exists, and stays put at a dead end
			var wander = new RandomPathFinder<Corner, Lane>().FindPath(a, c, lanes);
			Assert.Equal(a, wander.First());
			Assert.Equal(c, wander.Last());
			Assert.Equal(new[] { f }, new RandomPathFinder<Corner, Lane>().FindPath(f, a, lanes));
		}
	}
}
