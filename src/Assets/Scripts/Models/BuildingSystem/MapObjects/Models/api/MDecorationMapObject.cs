using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Assets.Scripts.GameLogic.BuildingSystem.Models;
using Assets.Scripts.GameLogic.DataOperations.DataLoader.PlayerProfile.Building;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.GameLogic.DataOperations.DataLoader.PlayerProfile.Resources;
using Assets.Scripts.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Cost;
using AllaVex.Engine.UI.Level;
using Assets.Scripts.Utils.MapUtils.Vector;
using AllaVex.Engine.UI.Level.UI;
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

	protected override void CopyMembersTo(IMapObject result)
	{
		base.CopyMembersTo(result);
	}
}
