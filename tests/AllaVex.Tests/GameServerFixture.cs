using AllaVex.GameServer;
using Microsoft.AspNetCore.Builder;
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
}
