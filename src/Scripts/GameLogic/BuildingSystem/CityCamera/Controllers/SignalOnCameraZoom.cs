/*
 * Declares a signal whose only payload is one float; the class body holds no members, only a note
 * on its values.
 */
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers
{
	public class ZoomCameraSignal : Signal<float>
    {
		//State: + - to-in, - - to-out, 0 - reset. cellOffset
	}
}
