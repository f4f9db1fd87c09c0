using System.Linq;
using System.Text.Json.Nodes;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The game server stand-in, in the test process, on the address of the build settings
	/// (src/Assets/Resources/BuildSettings.json: http://127.0.0.1:5055), read from it; started once for the collection.</summary>
	public sealed class GameServerFixture : IDisposable
	{
		/// <summary>
		/// The first entry of ServersList in the build settings copied beside the tests, so the
		/// server listens where the client connects. A missing file or entry fails the type's
		/// initialization.
		/// </summary>
		public static readonly string Url = (string)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "BuildSettings.json")))["ServersList"]![0]!["URL"];

		/// <summary>
		/// The server starts when xunit builds the fixture, once for the whole collection.
		/// </summary>
		public WebApplication Server { get; } = GameServerHost.Start(Url);

		public GameState State => GameServerHost.StateOf(Server);

		public void Dispose() => GameServerHost.Stop(Server);
	}

	/// <summary>
	/// Tests in one collection never run in parallel, so they can share the one server and the
	/// static game state.
	/// </summary>
	[CollectionDefinition("GameServer")]
	public class GameServerCollection : ICollectionFixture<GameServerFixture>
	{
	}

	/// <summary>A test of the game against the server stand-in (each class in the "GameServer" collection): every test
	/// begins with the server's state and the frame loop reset.</summary>
	public abstract class GameTest
	{
		protected readonly GameServerFixture _server;

		protected GameTest(GameServerFixture server)
		{
			_server = server;
			// xunit builds a new instance for each test, so every test starts from the same server
			// state and frame loop.
			_server.State.Reset();
			PlayerLoopHost.Reset();
		}

		protected static T Get<T>() => AllaVexGameContext.InjectionBinder.GetInstance<T>();

		/// <summary>The day's bonus was taken today (the second day's): its panel does not show at the start.</summary>
		protected void DailyBonusTakenToday()
		{
			_server.State.Profile["daily_bonus_day"] = 2;
			// The bonus counts as taken only when the server's time matches the day.
			_server.State.Profile["_daily_bonus_time"] = _server.State.Now;
		}

		/// <summary>How many times the start sequence has ended (FinishApplicationInitSignal): a reload of the first scene starts it again.</summary>
		protected static int Starts { get; private set; }

		/// <summary>The first scene's root, as the host loads it (<paramref name="listen"/> runs once its context has bound the
		/// game, before the first frame); true once the start sequence has dispatched FinishApplicationInitSignal.</summary>
		protected static bool Start(Action listen = null)
		{
			// Starts is never reset, so a start is judged by its rise over the value read here.
			var starts = Starts;
			PlayerLoopHost.LoadFirstScene(() =>
			{
				new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>();
				// AddOnce drops the listener after one dispatch; each start adds a fresh one.
				Get<FinishApplicationInitSignal>().AddOnce(() => Starts++);
				listen?.Invoke();
			});
			// Up to 60 s of frames for the start sequence; false if it never finishes.
			return PlayerLoopHost.RunUntil(() => Starts > starts, 60);
		}

		/// <summary>The player's quest <paramref name="id"/> as the server keeps it before the start.</summary>
		protected void StoreQuest(int id, int status) =>
			((JsonArray)_server.State.Player("quests")["available"]).Add(new JsonObject { ["quest_id"] = id, ["status"] = status });

		/// <summary>The status of the player's quest <paramref name="id"/> on the server (0: none).</summary>
		protected int StoredQuestStatus(int id) =>
			GameState.Int((_server.State.Player("quests")["available"] as JsonArray)?.FirstOrDefault(q => GameState.Int(q?["quest_id"]) == id)?["status"]);

		/// <summary>That many seconds pass for the server and for the game's timers (RealTimeTimer reads the wall clock
		/// through TimeOptimizator, whose start moves back), then frames run.</summary>
		protected void PassTime(int seconds)
		{
			_server.State.AdvanceTime(seconds);
			// If _startTime is renamed, GetField returns null and the next line throws.
			var start = typeof(Assets.LanraRa.UtilitesEngine.TimeOptimizator).GetField("_startTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!;
			// Moving the start time back by the same seconds makes timers that read the wall clock
			// through TimeOptimizator see the time pass as the server does.
			start.SetValue(null, ((DateTime)start.GetValue(null)!).AddSeconds(-seconds));
			PlayerLoopHost.Run(0.5f);
		}

		/// <summary>Where the camera sees the centre of the target's collider (a building, a locked sub-sector), on the screen,
		/// once the loader's clouds have lifted (after the start).</summary>
		protected static Vector3 ScreenPoint(Component target)
		{
			WhenTheCloudsHaveLifted();
			return Camera.main.WorldToScreenPoint(target.GetComponent<Collider>().bounds.center);
		}

		/// <summary>A tap: the mouse (the Unity stand-in's Input, read by InputLayerChecker) pressed over the target, released
		/// 50 ms later.</summary>
		protected static void Tap(Component target)
		{
			Press(ScreenPoint(target), 0.05);
			Release();
		}

		/// <summary>A long tap on the target (held past the build settings' long touch), then the mouse dragged to each screen
		/// point in turn and released over the last (no points: released where it was held).</summary>
		protected static void LongTapAndDrag(Component target, params Vector3[] path)
		{
			// LongTouchDuration is in milliseconds; 0.1 s more keeps the hold past it, e.g. 500 ms
			// gives a 0.6 s hold.
			Press(ScreenPoint(target), Get<AllaVex.GameLogic.Settings.BuildSettings.Models.Api.IBuildSettings>().LongTouchDuration / 1000.0 + 0.1);
			Drag(path);
		}

		/// <summary>A swipe: the mouse pressed at the first screen point, dragged to each other in turn, released over the last.</summary>
		protected static void Swipe(Vector3 from, params Vector3[] path)
		{
			Press(from, 0.02);
			Drag(path);
		}

		/// <summary>The mouse wheel turned by <paramref name="delta"/> (one frame).</summary>
		protected static void Wheel(float delta)
		{
			WhenTheCloudsHaveLifted();
			Input.mouseScrollDelta = new Vector2(0f, delta);
			PlayerLoopHost.Frame(0.02f);
		}

		/// <summary>The player presses a UI button or toggle: it must be shown and interactable (a click on any other does nothing).</summary>
		protected static void Click(UnityEngine.UI.Selectable button)
		{
			// OnPointerClick is called directly, past the event system's own checks, so the assert
			// is what makes a hidden or disabled button fail the test.
			Assert.True(button.IsActive() && button.IsInteractable(), button.name + " is not shown or not interactable");
			((UnityEngine.EventSystems.IPointerClickHandler)button).OnPointerClick(null);
		}

		/// <summary>The player presses the back key: the top panel closes if it closes by itself, else the exit popup shows.</summary>
		protected static void PressBack()
		{
			// Set for one frame and cleared, so the key reads as released only once.
			Input.KeyReleased = KeyCode.Escape;
			PlayerLoopHost.Frame(0.02f);
			Input.KeyReleased = KeyCode.None;
		}

		/// <summary>The input waits for the loader's clouds to lift (after the start).</summary>
		private static void WhenTheCloudsHaveLifted() =>
			PlayerLoopHost.RunUntil(() => !Get<AllaVex.Engine.UI.IUIManager>().IsPreloaderCloudsActive, 10);

		private static void Press(Vector3 screen, double seconds)
		{
			WhenTheCloudsHaveLifted();
			Input.mousePosition = screen;
			Input.SetMouseButton(0, true);
			// The hold is measured in wall-clock time; frames run until that moment.
			var until = DateTime.Now.AddSeconds(seconds);
			PlayerLoopHost.RunUntil(() => DateTime.Now >= until);
		}

		private static void Drag(Vector3[] path)
		{
			foreach (var point in path)
			{
				Input.mousePosition = point;
				// One frame for each point of the path.
				PlayerLoopHost.Frame(0.02f);
			}
			Release();
		}

		private static void Release()
		{
			Input.SetMouseButton(0, false);
			PlayerLoopHost.Frame(0.02f);
		}
	}
}
