/*
 * Derives from GameObjectPullable and stores the integer business sector ID that
 * PlainsControllerView matches against the chosen map.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using UnityEngine;
 
public class PlainItem : GameObjectPullable
{
    public int BindedBusinessSectorID;    
}
