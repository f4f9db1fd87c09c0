using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.Settings.GamePrefs;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Impl;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.LanraRa.Utilities.DataManager.Models.impl;
using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace AllaVex
{
	/// <summary>
	/// The game's context: binds the models and services, the signals, the commands to their signals and the views to
	/// their mediators; Launch starts the start sequence by dispatching StartInitApplicationSignal.
	/// </summary>
	public class AllaVexGameContext : MVCSContext
	{
		/// <summary>The context's injection binder, for code that is not injected (the JSON converters).</summary>
		public static IInjectionBinder InjectionBinder { get; private set; }

		public AllaVexGameContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
		{
		}

		protected override void mapBindings()
		{
			InjectionBinder = injectionBinder;

			IBuildSettings buildSettings = new BuildSettings();
			contextView.GetComponent<AllaVexGameRoot>().BuildSettings.InitBuildSettings(ref buildSettings);
			injectionBinder.Bind<IBuildSettings>().ToValue(buildSettings);

			// Services
			injectionBinder.Bind<ILocalDataManager>().To<LocalDataManager>().ToSingleton();
			injectionBinder.Bind<IGamePrefs>().To<GamePrefs>().ToSingleton();
			injectionBinder.Bind<IObjectsPull>().Bind<IObjectPullWithLevel>().To<MObjectsPull>();

			// The start sequence: each command reads what the one before loaded.
			commandBinder.Bind<StartInitApplicationSignal>().InSequence().Once();
		}

		public override void Launch()
		{
			Debug.Log("AllaVexGameContext: launch, StartInitApplicationSignal");
			injectionBinder.GetInstance<StartInitApplicationSignal>().Dispatch();
		}
	}
}
