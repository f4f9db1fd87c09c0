/*
 * A tutorial step that ends when construction is confirmed while a road is being built. While it
 * runs, the mesh colliders on every map object view are switched off; they are switched back on
 * when the action completes. The pre-activation check treats the step as already done if its
 * dependency says so, or if an object of the configured type is already connected to the general
 * road. If neither holds, the check itself turns the colliders off.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.TutorialIndicators;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.MapObjects.api;
using Assets.Scripts.GameLogic.TutorialSystem.MapObjects.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using UnityEngine;

public class TutorialActionBuildRoadForBuilding : TutorialAction
{

    public Id_IMapObjectType TypeObjectNeedToConnectWithGeneralRoad;

    /// <summary>
    /// Replaces the base check but repeats its dependency test first.
    /// </summary>
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null)
        {
            if (ParentFunc.Invoke())
            {
                return true;
            }
        }

        var jTemp = jGameManager.CurrentCityMap.MapObjects;
        foreach (var matchingMob in jTemp)
        {
            // Any single object of the configured type that reaches the general road is enough to
            // skip the step.
            if (matchingMob.ObjectTypeID == TypeObjectNeedToConnectWithGeneralRoad && matchingMob.IsConnectedToGeneralRoad)
                return true;
        }

        // The colliders are turned off even before Activate runs, whenever the step is not yet
        // done.
        ChangeCollidersState(false);

        return false;
    }

    [Inject]
    public SignalTutorialOnConfirmConstruct jSignalTutorialOnConfirmConstruct { get; set; }


    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        ChangeCollidersState(false);

        // Remove-before-add stops repeated activations from stacking the handler.
        jSignalTutorialOnConfirmConstruct.RemoveListener(OnConfirmConstructButtonWasPressed);
        jSignalTutorialOnConfirmConstruct.AddListener(OnConfirmConstructButtonWasPressed);
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        // Colliders are re-enabled before base cleanup runs, and on cancel as well.
        ChangeCollidersState(true);
        jSignalTutorialOnConfirmConstruct.RemoveListener(OnConfirmConstructButtonWasPressed);
        base.DoCompleteAction(isCancel);
    }

    void OnConfirmConstructButtonWasPressed(MapObjectView obj)
    {
        // Any confirmed construction completes the step; the object's type is not checked.
        DoCompleteAction();
    }
    void ChangeCollidersState(bool state)
    {
        // Only views with a MeshCollider are affected. Views without one are skipped.
        var mapObjectViews = jGameManager.CurrentCityMapView.Objects;
        foreach (var objectView in mapObjectViews)
        {
            var tempCollider = objectView.gameObject.GetComponent<MeshCollider>();
            if (tempCollider != null)
                tempCollider.enabled = state;
        }
    }
}
