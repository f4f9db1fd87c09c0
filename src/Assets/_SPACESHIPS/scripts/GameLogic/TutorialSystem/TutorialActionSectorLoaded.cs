/*
 * Completes a tutorial step when a city map belonging to one of the listed business sectors loads.
 * The step is already done if the current map's sector is in BusinesSectorsNeedToBeLoaded.
 * Otherwise Activate listens for map-loaded signals, and DoCompleteAction removes that listener
 * before base completion.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.Game.UI;
using UnityEngine;

public class TutorialActionSectorLoaded : TutorialAction
{
    [Inject] public SignalOnCityMapLoaded jSignalOnCityMapLoaded { get; set; }

    /// <summary>
    /// Sector ids that satisfy the step; an empty list means neither the check nor the signal
    /// handler can complete it.
    /// </summary>
    public List<Id<IBusinessSector>> BusinesSectorsNeedToBeLoaded = new List<Id<IBusinessSector>>();

    public override bool PreActivateIsCompletedCheck()
	{
        if (ParentFunc != null)
        if (ParentFunc())
            return true;

        return BusinesSectorsNeedToBeLoaded.Contains(jGameManager.CurrentCityMap.BusinessSectorId);
    }

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);
		jSignalOnCityMapLoaded.RemoveListener(OnMapLoaded);
        jSignalOnCityMapLoaded.AddListener(OnMapLoaded);
        
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalOnCityMapLoaded.RemoveListener(OnMapLoaded);
        base.DoCompleteAction(isCancel);
    }

    void OnMapLoaded(Id<IPlayerProfile> id, IUserCity city, ICityMap cityMap)
    {
        // Only the loaded map's sector id matters here; the profile and city arguments are
        // ignored.
        if (BusinesSectorsNeedToBeLoaded.Contains(cityMap.BusinessSectorId))
        {
            DoCompleteAction();
        }
    }

}
