/*
 * Completes a tutorial step when crop harvesting starts. Activate subscribes once to the
 * harvesting signal, and its handler calls DoCompleteAction, which removes the listener before
 * base completion. Only a true parent condition skips the step in advance.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Bazaar;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Tutorial;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using AllaVex.Game.UI;
using UnityEngine;

public class TutorialActionStartHarvestCrops : TutorialAction
{
    [Inject]
    public SignalTutorialOnCropStartHarvesting jSignalTutorialOnCropStartHarvesting { get; set; }

    public override bool PreActivateIsCompletedCheck()
	{
        if (ParentFunc != null)
        if (ParentFunc())
            return true;
        
        // A harvest start is only seen through the signal, so there is no state check here.
        return false;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

        // AddOnce detaches after one dispatch. The explicit removal in DoCompleteAction covers
        // completion by other means before the signal fires.
        jSignalTutorialOnCropStartHarvesting.AddOnce(OnCropStartHarvesting);
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalTutorialOnCropStartHarvesting.RemoveListener(OnCropStartHarvesting);
        base.DoCompleteAction(isCancel);
    }

    private void OnCropStartHarvesting()
    {
        DoCompleteAction();
    }
}
