/*
 * Parameterless signal dispatched on every frame of an auto zoom.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.BuildingSystem.CityCamera
{
	public class SignalOnCameraAutoZoom : Signal
	{
		public 
			SignalOnCameraAutoZoom()
			{
				
			}
	}
}
