/*
 * Completes a tutorial step when the player presses the select button for one of the listed
 * sectors. It is pre-completed if the current city map already belongs to one of
 * SectorsNeedToBeLoaded. Otherwise Activate listens for the sector-pressed signal. Completion
 * unsubscribes, runs the base completion and then shows the full GUI blocker again.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.Game.UI;
using UnityEngine;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Tutorial;

public class TutorialActionSectorSelected : TutorialAction
{
    [Inject] public TutorialSignalOnSelectSectorPressed jTutorialSignalOnSelectSectorPressed { get; set; }

    public List<Id<IBusinessSector>> SectorsNeedToBeLoaded = new List<Id<IBusinessSector>>();

    public override bool PreActivateIsCompletedCheck()
	{
        if (ParentFunc != null)
        if (ParentFunc())
            return true;

        return SectorsNeedToBeLoaded.Contains(jGameManager.CurrentCityMap.BusinessSectorId);
    }

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);
        jTutorialSignalOnSelectSectorPressed.RemoveListener(SectorPressed);
		jTutorialSignalOnSelectSectorPressed.AddListener(SectorPressed);
        
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jTutorialSignalOnSelectSectorPressed.RemoveListener(SectorPressed);
        base.DoCompleteAction(isCancel);
        // This runs after base completion, so the blocker ends up active whatever the base step
        // did to it.
        FullGUIBlocker.gameObject.SetActive(true);
    }

    void SectorPressed(Id<IBusinessSector> id)
    {
        // Pressing a sector outside the list leaves the step waiting.
        if (SectorsNeedToBeLoaded.Contains(id))
        {
            DoCompleteAction();
        }
    }

}
