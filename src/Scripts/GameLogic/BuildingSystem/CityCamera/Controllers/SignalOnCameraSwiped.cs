/*
 * Declares a signal whose only payload is one Vector3F; the class body adds no members or behavior
 * of its own.
 */
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers
{

    public class SignalOnCameraSwiped : Signal<Vector3F>//–ø—Ä–∏ —Å–≤–∞–π–ø–µ
	{

	}
}
