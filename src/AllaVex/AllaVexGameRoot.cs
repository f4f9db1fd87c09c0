using AllaVex.Engine.Settings.BuildSettings;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace AllaVex
{
	/// <summary>
	/// The ContextView of the first scene. Awake creates the game's context (its bindings are made there);
	/// Start launches it, once every object of the scene has awoken and met its mediator.
	/// </summary>
	public class AllaVexGameRoot : ContextView
	{
		/// <summary>The build settings of the scene (Resources/BuildSettings when the scene sets none).</summary>
		[SerializeField]
		private BuildSettingsObject _buildSettings;

		public BuildSettingsObject BuildSettings => _buildSettings;

		protected override void Awake()
		{
			if (_buildSettings == null)
				_buildSettings = Resources.Load<BuildSettingsObject>("BuildSettings");
			context = new AllaVexGameContext(this, ContextStartupFlags.MANUAL_LAUNCH);
		}

		protected override void Start()
		{
			context.Launch();
		}
	}
}
