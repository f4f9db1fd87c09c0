using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using Assets.Scripts.NanoLib.Utils.SignalsCommands;
using NanoLib.UnityExtensions.Signals.Impl.AddViewCommand;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Impl;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers
{
	public class ZoomCameraSignal : Signal<float>
    {
		//State: + - to-in, - - to-out, 0 - reset. cellOffset
	}
}
