/*
 * Models a decoration as a map building whose type is fixed to Decoration, with the type setter
 * discarding any assigned value. Cloning resolves a fresh instance from the Binder and copies only
 * the base members.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api;

public class MDecorationMapObject : MapBuilding, IDecorationMapObject
{
	public override MapObjectintTypes MapObjectType
	{
		get { return MapObjectintTypes.Decoration; }
		set { }
	}

	public override object Clone()
	{
		IDecorationMapObject result = Binder.GetInstance<IDecorationMapObject>();
		CopyMembersTo(result);
		return result;
	}

	/// <summary>
	/// Copies only base members, since this type keeps no state of its own.
	/// </summary>
	protected override void CopyMembersTo(IMapObject result)
	{
		base.CopyMembersTo(result);
	}
}
