/*
 * Drives the tutorial step in which the player picks a business sector from the HUD. When the step
 * starts, a coroutine fetches the HudView and waits until the sector panel's open button is
 * active, then two more frame ends. Only after that does it queue two actions: pressing that open
 * button, then a sector-selection action whose highlighted target comes from GetSectorButton.
 * _hudView is shared state: the coroutine fills it, and both ProcessTutorialStep and
 * GetSectorButton read it, so neither may run before the coroutine assigns it.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Hud;
using System.Collections;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.Impl;
using Assets.Scripts.Engine.UI.Extensions.PlayerControlPanel;
using UnityEngine;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers.Hud;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.Engine.UI.Extensions.PlayerControlPanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

public class TutorialViewChooseSector : TutorialView
{
    HudView _hudView;

    public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
    {
        // Other step types are ignored, and the base handler is not called for them.
        if (stepType != StepType.ChooseSector)
        {
            return;
        }

        base.OnTutorialStepStarted(stepType, onComplete);

        // Building the actions is deferred to a coroutine because the HUD button they target may
        // not be active yet.
        StartCoroutine(ProcessTutorialStepCoroutine());
    }

    void ProcessTutorialStep()
    {
        var panelButton = AddPressButtonAction(_hudView.BusinesSectorButtonsSubPanel.OpenPanelButton);
        panelButton.SetReplic(LocalizationMLS.Instance.GetText("TUTORIAL_CITY_CHOOSE_SECTOR_8"), ReplicCharacter.Girl, ReplicPosition.LeftBubbleUp, CharacterExpression.Idle);
        panelButton.SetCamera(TutorialViewSharedControls.HQCameraPos);

        var sectorAction = jInjectionBinder.GetInstance<TutorialActionSectorSelected>();
        // GetSectorButton is handed over as a delegate, so the button is looked up when the action
        // asks for it, not when the action is queued.
        sectorAction.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                          null, true, this, VeilParams.Default, GetSectorButton);
        sectorAction.SectorsNeedToBeLoaded.Add(new Id<IBusinessSector>(3));
        sectorAction.SectorsNeedToBeLoaded.Add(new Id<IBusinessSector>(5));
        ActionsToDoList.Add(sectorAction);

        // Called only after the whole list is filled; it is the same callback the sector action
        // receives in Init.
        ActionCompletedCallback();
    }

    GameObject GetSectorButton()
    {
        // Finds the city's HeadQuarter map object and picks the HUD item whose CurrentSectorId
        // equals the HQ's TargetSector; that item's cached GameObject is the one highlighted.
        var hq = (IHeadQuarter)jGameManager.CurrentCityMap.FindMapObject(MapObjectintTypes.HeadQuarter);
        var panelButton = _hudView.BusinesSectorButtonsSubPanel.Container.CurrentItems.Find(i => ((SectorButtonItem)i).CurrentSectorId == hq.TargetSector);
        return ((SectorButtonItem)panelButton).CacheGameObject;
    }

    IEnumerator ProcessTutorialStepCoroutine()
    {
        _hudView = UIManager.GetPanel<HudView>();

        // Polls once per frame; isActiveAndEnabled stays false while the button or any of its
        // parents is inactive.
        while (!_hudView.BusinesSectorButtonsSubPanel.OpenPanelButton.isActiveAndEnabled)
        {
            yield return null;
        }

        // Two further frame ends pass after the button becomes active before the actions are
        // built.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        ProcessTutorialStep();
    }
}
