/*
 * A tutorial step that finishes once enough crops have been harvested, counted as fields back in
 * the AddPlant state. The pre-check and the harvested-signal handler share the same count, so the
 * step completes as soon as the live count reaches CountCropsNeedToHarvest. Activate subscribes
 * the handler and DoCompleteAction removes it.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionHarvestCrop:TutorialAction
{
    /// <summary>
    /// With the default of 0, the pre-check always passes, because the count is never below zero.
    /// </summary>
    public int CountCropsNeedToHarvest = 0;

    [Inject]
    public SignalTutorialOnCropSuccesfullyHarvested jSignalTutorialOnCropSuccesfullyHarvested
    { get; set; }
    
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }
        if(CountAlreadyHarvestedCrops() >= CountCropsNeedToHarvest)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts map objects with type id 127 that cast to IAgriculturalField and are in the AddPlant
    /// state. For example, three such fields with one in another state give 2.
    /// </summary>
    public int CountAlreadyHarvestedCrops()
    {
        var countHarvested = 0;
        foreach (IMapObject mapObject in jGameManager.CurrentCityMap.MapObjects)
        {
            if (mapObject.ObjectTypeID == 127L)
            {
                var ag = mapObject as IAgriculturalField;
                if (ag != null && ag.CurrentState == AgriculturalFieldState.AddPlant)
                {
                    countHarvested++;
                }
            }
        }

        return countHarvested;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalTutorialOnCropSuccesfullyHarvested.RemoveListener(OnCropHarvested);
        jSignalTutorialOnCropSuccesfullyHarvested.AddListener(OnCropHarvested);
    }
    
    
    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalTutorialOnCropSuccesfullyHarvested.RemoveListener(OnCropHarvested);
        base.DoCompleteAction(isCancel);
    }

    /// <summary>
    /// Recounts from the map instead of adding one per signal, so fields already in AddPlant before
    /// activation also count toward the target.
    /// </summary>
    private void OnCropHarvested()
    {
        if (CountAlreadyHarvestedCrops() >= CountCropsNeedToHarvest)
        {
            DoCompleteAction();
        }
    }
}
