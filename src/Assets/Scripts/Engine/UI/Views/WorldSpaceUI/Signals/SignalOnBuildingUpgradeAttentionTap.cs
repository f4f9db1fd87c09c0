/*
 * StrangeIoC signal carrying the map building whose upgrade attention was tapped.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
	public class SignalOnBuildingUpgradeAttentionTap : Signal<IMapBuilding>
	{
		
	}
}
