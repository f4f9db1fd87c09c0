/*
 * Parameterless signal; CameraView then skips its next start zoom.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.BuildingSystem.CityCamera
{
	public class SignalCameraIgnoreStartZoomOnce : Signal
	{

	}
}
