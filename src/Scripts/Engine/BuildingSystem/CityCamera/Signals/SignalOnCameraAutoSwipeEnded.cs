/*
 * Parameterless signal dispatched when an auto swipe finishes, including jumps.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.BuildingSystem.CityCamera
{
	public class SignalOnCameraAutoSwipeEnded : Signal
	{
		public 
			SignalOnCameraAutoSwipeEnded()
			{
				
			}
	}

}
