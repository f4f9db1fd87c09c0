using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameServer;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using UnityEngine;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The mouse fed through the Unity stand-in's Input reaches the game: InputLayerChecker raycasts the
	/// scene's colliders and dispatches the taps, long taps, drags, swipes and the wheel.</summary>
	[Collection("GameServer")]
	public class InputTests : GameTest
	{
		public InputTests(GameServerFixture server) : base(server)
		{
		}

		private static CityMapView TownView => Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1));

		[Fact]
		public void ATapOnTheCityHallsBubbleCollectsItsTaxesIntoTheClientsCoinsAsTheServers()
		{
			_server.State.AdvanceTime(3600); // 240 a day: 10 in an hour
			Assert.True(Start());
			var hall = TownView.GetMapObjectById(TownView.CityMapModel.FindMapObject(MapObjectintTypes.CityHall).MapID);
			var coins = GameState.Int(_server.State.Profile["nano_coins"]);
			// The bubble shows only once the taxes are counted, so frames run for up to 10 s.
			Assert.True(PlayerLoopHost.RunUntil(() => hall.GetAttentionGameObject() != null && hall.GetAttentionButton().gameObject.activeSelf, 10));
			// -1 means no collection yet; a collection of 0 still ends the wait.
			var collected = -1;
			Get<IPlayerProfile>().UserCity.CityTaxes.TaxesCollected.AddOnce(c => collected = c);

			Click(hall.GetAttentionButton()); // the bubble is a UI button over the city hall
			Assert.True(PlayerLoopHost.RunUntil(() => collected >= 0, 10));

			// An hour at 10 an hour; 11 allows for the time the start takes.
			Assert.InRange(collected, 10, 11);
			Assert.Equal(coins + collected, GameState.Int(_server.State.Profile["nano_coins"]));
			Assert.Equal(coins + collected, Get<IPlayerProfile>().PlayerResources.SoftCurrency);
			Assert.Equal(0, Get<IPlayerProfile>().UserCity.CityTaxes.CurrentCoins);
		}

		[Fact]
		public void ADragMovesTheCameraAndTheWheelZoomsItWithinTheCitysBounds()
		{
			DailyBonusTakenToday(); // its panel would hold the camera (it moves over the HUD alone)
			Assert.True(Start());
			var camera = Get<ICamera>();
			var centre = new Vector3(960f, 540f, 0f);

			// A turn far past either limit leaves the zoom clamped at that limit.
			Wheel(1000f);
			Assert.Equal(camera.MaxZoom, camera.CurrentZoom);
			Wheel(-1000f);
			Assert.Equal(camera.MinZoom, camera.CurrentZoom);

			// the ground under the finger stays under it (held still before it lifts: no inertia)
			Vector3 Ground(Vector3 screen) { var ray = Camera.main.ScreenPointToRay(screen); return ray.GetPoint(-ray.origin.y / ray.direction.y); }
			var tapped = Ground(centre);
			var end = centre + new Vector3(240f, 120f, 0f);
			// The end point is given twice, so the finger rests a frame before lifting.
			Swipe(centre, end, end);
			Assert.InRange(Vector3.Distance(tapped, Ground(end)), 0f, 0.01f);

			// Once at the border, a further swipe leaves the position unchanged.
			for (var swipes = 0; swipes < 30; swipes++) // to the city's border (the three sectors' maps)
				Swipe(centre, centre + new Vector3(-500f, -500f, 0f), centre + new Vector3(-1000f, -1000f, 0f));
			var far = camera.Position;
			Swipe(centre, centre + new Vector3(-1000f, -1000f, 0f));
			Assert.Equal(far, camera.Position);
			Assert.InRange(far.X, -1000f, camera.CameraBounds.Max.x);
			Swipe(centre, centre + new Vector3(1000f, 1000f, 0f));
			Assert.InRange(camera.Position.X, camera.CameraBounds.Min.x - camera.Position.Y, far.X - 1f); // it looks ahead of it at 45°
			PlayerLoopHost.Frame(0.02f);
			// One frame later the Unity camera's x matches the model's to 2 decimals.
			Assert.Equal(camera.Position.X, Camera.main.transform.position.x, 2);
		}

		[Fact]
		public void ATapOnALockedSubSectorReachesItsUnlock()
		{
			LockedSubSectorView tapped = null;
			Assert.True(Start(() => Get<SignalOnLockedSubSectorTap>().AddListener(v => tapped = v)));
			var locked = TownView.GetComponentInChildren<LockedSubSectorView>();

			Tap(locked);

			// then its view tells SubSectorUI, whose unlock asks for the price in UnlockAreaPopupView (the city state's)
			Assert.Same(locked, tapped);
		}
	}
}
