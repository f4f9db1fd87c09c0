using strange.extensions.context.api;
using strange.extensions.context.impl;

namespace AllaVex
{
	/// <summary>
	/// The ContextView of the first scene. Awake creates the game's context (its bindings are made there);
	/// Start launches it, once every object of the scene has awoken and met its mediator.
	/// </summary>
	public class AllaVexGameRoot : ContextView
	{
		protected override void Awake()
		{
			context = new AllaVexGameContext(this, ContextStartupFlags.MANUAL_LAUNCH);
		}

		protected override void Start()
		{
			context.Launch();
		}
	}
}
