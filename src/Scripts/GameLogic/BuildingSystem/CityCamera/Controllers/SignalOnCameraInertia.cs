/*
 * Declares a signal whose only payload is one Vector3F; the class adds no members or behavior.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers
{
    public class InertiaCameraSignal : Signal<Vector3F>

    {

    }
}
