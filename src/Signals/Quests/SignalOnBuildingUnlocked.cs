using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.Common.Controllers.Signals
{
    public class SignalOnBuildingUnlocked : Signal<Id_IMapObjectType>
	{
	}
}
