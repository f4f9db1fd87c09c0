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
using AllaVex.GameLogic.TrafficSystem;
using AllaVex.GameLogic.TrafficSystem.Citizens;
using AllaVex.GameLogic.TrafficSystem.Graph;
using System.Reflection;
using System.Text.Json.Nodes;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.GameServer;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.LanraRa.GeneratedTileMap;
using Assets.LanraRa.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The world around the city: the global city map, the clouds, the ground grid, the terrain and the bundles, the traffic.</summary>
	[Collection("GameServer")]
	public class WorldTests : GameTest
	{
		private static readonly Id<IBusinessSector> Town = BusinessSectorsTypes.Town.GetBusinessSectorId();
		private static readonly Id<IBusinessSector> Heavy = BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId();

		public WorldTests(GameServerFixture server) : base(server)
		{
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
		public void ALockedIntercityRoadKeepsTheHeavyIndustryUnderCloudsUntilItIsRepairedFromItsPanel()
		{
			var stored = Stored(0, (int)MapObjectintTypes.IntercityRoad);
			stored["lock"] = true;
			// its repair's price, two ore: the list for both sectors open, and the one shown to a player with heavy industry only
			JsonArray Ore() => new JsonArray(new JsonObject { ["product_id"] = 157, ["count"] = 2 });
			stored["unlock_products"] = new JsonObject { ["products_both"] = Ore(), ["products_heavy"] = Ore() };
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
			var heavyBuildings = manager.GetMapView(Heavy).Objects;
			Assert.All(heavyBuildings, b => Assert.False(b.GetComponent<Collider>().enabled)); // not to be tapped

			// the intercity road tapped: its repair panel, its repair button; repaired on the server's answer, its view takes the
			// clouds off
			Tap(manager.GlobalCityMapView.IntercityRoadView);
			Click(UIManager.GetPanel<RepairBuildingPanel>().RepairButton);
			Assert.True(PlayerLoopHost.RunUntil(() => clouds.Count == 2, 10));
			Assert.Equal(new[] { "over HeavyIndustry", "off HeavyIndustry" }, clouds);
			Assert.All(heavyBuildings, b => Assert.True(b.GetComponent<Collider>().enabled));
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

			// hidden on the map; the construction mode (the HUD's road add button) shows it and leaving it (pressed again) hides it
			// again
			Assert.False(drawer.gameObject.activeSelf);
			var add = UIManager.GetPanel<HudView>().ButtonRoadAdd;
			Click(add);
			Assert.True(drawer.gameObject.activeSelf);
			Click(add);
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

		/// <summary>The town's traffic controller (the scene's) and its private graphs, as the cars and citizens use them.</summary>
		private static TrafficController TownTraffic => ((TrafficManager)Get<ITrafficManager>()).GetTrafficController(Town);

		private static T Graph<T>(string name) =>
			(T)typeof(TrafficController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(TownTraffic);

		[Fact]
		public void TheRoadsGraphIsBuiltFromTheTownsRoadsAndFollowsRoadsBuiltAndDeleted()
		{
			Assert.True(Start());
			var roads = Graph<RoadsGraph>("_roadsGraph");
			var sidewalks = Graph<SidewalkGraph>("_sidewalkGraph");
			var town = Get<IGameManager>().GetMap(Town);
			var cells = town.FindAllMapObjects(MapObjectintTypes.Road).Select(r => new Vector2(r.MapPosition.X, r.MapPosition.Y)).ToList();

			// four corners of each road cell; each cell's lanes join its neighbours'
			Assert.Equal(cells.Count * 4, roads.Vertices.Count());
			Assert.All(cells, c => Assert.Equal(4, roads.GetVerticesByMapPosition(c).Count));
			Assert.Equal(cells.Count * 4, sidewalks.Vertices.Count());
			var lanes = roads.Edges.Count();

			// in road mode (the HUD's road add button; zoomed out, the wheel) the player draws a road of two cells off the street
			// (a touch, a swipe: a crossroad where they join, with its traffic light) and builds it, which leaves the mode: the
			// graphs follow, and again after the road is deleted
			var hud = UIManager.GetPanel<HudView>();
			var construction = Get<IConstructionController>();
			var view = Get<IGameManager>().GetMapView(Town);
			Vector3 Screen(int x) => Camera.main.WorldToScreenPoint(view.transform.position + new Vector3(x + 0.5f, 0f, 4.5f));
			Wheel(1000f);
			Click(hud.ButtonRoadAdd);
			Assert.True(construction.IsRoadBuildingMode);
			Swipe(Screen(11), Screen(12), Screen(12));
			var confirm = UIManager.GetPanel<AllaVex.Engine.UI.Views.ConstractConfirmPanel.ConstractConfirmPanelView>();
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.BuildButton.interactable, 10));
			Click(confirm.BuildButton);
			List<IMapObject> built = null;
			Assert.True(PlayerLoopHost.RunUntil(() => (built = new[] { 11, 12 }.Select(x => town.GetMapObjectByPosition(new Vector2F(x, 4))).ToList()).All(r => r?.MapID.Value > 0), 10));
			Assert.False(construction.IsBuildModeEnabled);
			Assert.Equal((cells.Count + 2) * 4, roads.Vertices.Count());
			Assert.NotNull(roads.GetVerticesByMapPosition(new Vector2(12, 4)));
			Assert.True(roads.Edges.Count() > lanes);
			Assert.Equal((cells.Count + 2) * 4, sidewalks.Vertices.Count());

			// in remove mode the player taps the road (it takes its segment, the two cells) and confirms on the confirm panel
			Click(hud.transform.Find("_removeRoadImage").GetComponent<Button>());
			Tap(view.GetMapObjectById(built[0].MapID));
			Assert.True(PlayerLoopHost.RunUntil(() => confirm.Visible && confirm.BuildButton.interactable, 10));
			Click(confirm.BuildButton);
			Assert.True(PlayerLoopHost.RunUntil(() => !_server.State.Maps.SelectMany(m => m.Buildings).Any(b => GameState.Int(b["building_map_id"]) == built[0].MapID.Value), 10));
			Click(hud.transform.Find("_removeRoadImage").GetComponent<Button>());
			Assert.Equal(cells.Count * 4, roads.Vertices.Count());
			Assert.Null(roads.GetVerticesByMapPosition(new Vector2(12, 4)));
			// no corner stays red where the crossroad was: cars and citizens pass
			Assert.DoesNotContain(roads.GetVerticesByMapPosition(new Vector2(10, 4)).Values, n => n.IsBlocked);
			Assert.DoesNotContain(sidewalks.GetVerticesByMapPosition(new Vector2(10, 4)).Values, v => v.IsBlocked);
			Assert.Equal(lanes, roads.Edges.Count());
			Assert.Equal(cells.Count * 4, sidewalks.Vertices.Count());
		}

		[Fact]
		public void TheTownsCarsAndCitizensAreSentAlongTheRoadsAndArrive()
		{
			Assert.True(Start());
			var cars = TownTraffic.GetComponentsInChildren<Locomotor>();
			var citizens = TownTraffic.GetComponentsInChildren<CitizenView>();
			Assert.NotEmpty(cars);
			Assert.NotEmpty(citizens);

			// a car drives its way from one road cell to another along the lanes and arrives
			var car = cars[0];
			var way = car.CurrentPath.ToList();
			var destination = car.DestinationNode;
			Assert.Equal(destination, way.Last());
			var passed = new List<RoadGraphNode>();
			Assert.True(PlayerLoopHost.RunUntil(() =>
			{
				if (passed.LastOrDefault() != car.CurrentNode) passed.Add(car.CurrentNode);
				return car.CurrentNode == destination;
			}, 120));
			Assert.Equal(way.SkipWhile(n => n != passed[0]), passed);

			// a citizen walks from the sidewalk corner where it stands
			var citizen = citizens[0].transform;
			var at = citizen.position;
			PlayerLoopHost.Advance(2f);
			Assert.NotEqual(at, citizen.position);
		}
	}
}
