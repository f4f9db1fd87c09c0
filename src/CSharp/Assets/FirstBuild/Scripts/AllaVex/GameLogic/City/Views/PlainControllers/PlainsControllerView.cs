/*
 * When a map is chosen, activates the plain items whose bound sector matches the map's business
 * sector and deactivates all the rest.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using strange.extensions.mediation.impl;
using UnityEngine;
 
public class PlainsControllerView : View
{
    public List<PlainItem> PlainsList;
 
    public void UpgradePlain(ICityMap choosedMap)
    {
        foreach (PlainItem item in PlainsList)
        {
            // The raw int is cast to Id<IBusinessSector> for comparison, and every item with a
            // matching ID is shown.
            item.gameObject.SetActive((Id<IBusinessSector>)item.BindedBusinessSectorID == choosedMap.BusinessSectorId);
        }
    }
}
