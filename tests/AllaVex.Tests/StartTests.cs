using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AllaVex.Tests
{
	public class StartTests
	{
		[Fact]
		public void TheRootMakesTheContextThatBindsAndLaunchesTheStartSequence()
		{
			PlayerLoopHost.Reset();
			new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>();
			var dispatched = 0;
			AllaVexGameContext.InjectionBinder.GetInstance<StartInitApplicationSignal>().AddListener(() => dispatched++);

			PlayerLoopHost.Frame(0.02f);

			Assert.Equal(1, dispatched);
			Assert.Equal("http://127.0.0.1:5055", AllaVexGameContext.InjectionBinder.GetInstance<IBuildSettings>().ServerAddress);
		}
	}
}
