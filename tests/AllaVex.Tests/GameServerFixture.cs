using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The game server stand-in, in the test process, on the address of the build settings
	/// (src/Assets/Resources/BuildSettings.json: http://127.0.0.1:5055); started once for the collection.</summary>
	public sealed class GameServerFixture : IDisposable
	{
		public const string Url = "http://127.0.0.1:5055";

		public WebApplication Server { get; } = GameServerHost.Start(Url);

		public GameState State => GameServerHost.StateOf(Server);

		public void Dispose() => GameServerHost.Stop(Server);
	}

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
			_server.State.Reset();
			PlayerLoopHost.Reset();
		}

		protected static T Get<T>() => AllaVexGameContext.InjectionBinder.GetInstance<T>();

		/// <summary>The first scene's root (<paramref name="listen"/> runs once its context has bound the game, before the
		/// first frame); true once the start sequence has dispatched FinishApplicationInitSignal.</summary>
		protected static bool Start(Action listen = null)
		{
			new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>();
			var finished = false;
			Get<FinishApplicationInitSignal>().AddOnce(() => finished = true);
			listen?.Invoke();
			return PlayerLoopHost.RunUntil(() => finished, 60);
		}
	}
}
