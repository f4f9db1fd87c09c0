/*
 * Completes a tutorial step once a crop starts growing on the city's agricultural field. The
 * pre-activation check skips the step when the parent condition returns true or the field is no
 * longer in the Empty state. Otherwise Activate subscribes once to the crop-growing signal, and
 * DoCompleteAction unsubscribes before handing over to the base completion.
 */
using strange.extensions.context.api;

using System;
using Assets.LanraRa.UI.Core;
using Assets.Scripts.Engine.UI.Views.GUI;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Bazaar;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using AllaVex.Game.UI;
using UnityEngine;
using Object = UnityEngine.Object;

public class TutorialActionOnStartMakingCrop : TutorialAction
{
    [Inject]
    public SignalTutorialOnCropStartGrowing jSignalTutorialOnCropStartGrowing { get; set; }

	public override bool PreActivateIsCompletedCheck()
	{
        if (ParentFunc != null)
        if (ParentFunc())
		    return true;

	    // The field is looked up on the current city map by object type; any state other than
	    // Empty means planting has already happened.
	    var agf = GetAgriculturalFieldModel();

       
		return agf.CurrentState != AgriculturalFieldState.Empty;
	}

	public override void Activate(GameObject fullGUIBlocker)
	{
		base.Activate(fullGUIBlocker);

        // AddOnce detaches the handler after its first dispatch, so a second crop start cannot
        // complete the step twice.
        jSignalTutorialOnCropStartGrowing.AddOnce(OnCropStartGrowing);
	}

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalTutorialOnCropStartGrowing.RemoveListener(OnCropStartGrowing);
        base.DoCompleteAction(isCancel);
    }

    private void OnCropStartGrowing()
    {
        DoCompleteAction();
    }

    IAgriculturalField GetAgriculturalFieldModel()
	{
		return (IAgriculturalField)this.jGameManager.CurrentCityMap.FindMapObject(MapObjectintTypes.AgriculturalField);
	}
}
