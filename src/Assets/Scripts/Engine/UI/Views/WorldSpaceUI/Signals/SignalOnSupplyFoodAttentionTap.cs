/*
 * StrangeIoC signal carrying the supply food building whose attention was tapped.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
	public class SignalOnSupplyFoodAttentionTap : Signal<ISupplyFoodMapBuilding>
	{
	}
}
