/*
 * A tutorial step that waits for the crop on the agricultural field at FieldPosition to finish
 * growing. The pre-check finds that field on the city map and treats a GrowingTimeLeft of 1 or
 * less as ready, calling OnComplete at most once per instance. Otherwise Activate subscribes
 * OnCropReady once to the growing-state signal, and DoCompleteAction removes it.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionCropReady : TutorialAction
{
    /// <summary>
    /// Makes repeated pre-checks after the crop is ready call OnComplete only the first time;
    /// nothing resets it.
    /// </summary>
    private bool _completeCallbackCalledOnce;
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }

        var field = GetField();
        // For example, 0.5 left counts as ready and 1.5 does not. With no field at the position,
        // the check returns false.
        if (field != null && field.GrowingTimeLeft <= 1f)
        {
            if (!_completeCallbackCalledOnce && OnComplete != null)
            {
                _completeCallbackCalledOnce = true;
                OnComplete();
            }
            return true;

        }

        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jOnChangeGrowingState.AddOnce(OnCropReady);
    }
    
    
    public override void DoCompleteAction(bool isCancel = false)
    {
        jOnChangeGrowingState.RemoveListener(OnCropReady);
        base.DoCompleteAction(isCancel);
    }

    /// <summary>
    /// Returns the first field whose map position equals FieldPosition. It returns null if none
    /// matches or the matching object is not an IAgriculturalField.
    /// </summary>
    private IAgriculturalField GetField()
    {
        var fields = jGameManager.CurrentCityMap.FindAllMapObjects(MapObjectintTypes.AgriculturalField);
        foreach (IMapObject mapObject in fields)
        {
            if (mapObject.MapPosition == FieldPosition)
            {
                return mapObject as IAgriculturalField;
            }
        }

        return null;
    }
}
