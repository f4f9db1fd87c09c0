/*
 * Models an entertainment building as a happiness-producing building that requires a road and
 * reports a fixed EntertainmentBuilding type, ignoring writes to that type.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using strange.extensions.signal.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl
{
	public class EntertainmentBuilding : BuildingProduceHappiness, IEntertainmentBuilding
	{
		public override bool IsNeedRoad { get { return true; } }

		public override MapObjectintTypes MapObjectType
		{
			get { return MapObjectintTypes.EntertainmentBuilding; }
			set { }
		}

		/// <summary>
		/// The clone comes from the Binder and is filled by the inherited CopyMembersTo.
		/// </summary>
		public override object Clone()
		{
			IEntertainmentBuilding result = Binder.GetInstance<IEntertainmentBuilding>();
			CopyMembersTo(result);
			return result;
		}
	}
}
