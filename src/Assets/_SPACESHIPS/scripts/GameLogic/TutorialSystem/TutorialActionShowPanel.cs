/*
 * Completes a tutorial step when a panel of exactly TargetPanelType is shown. Meanwhile it can
 * disable clicks on every map object except those of TargetObjectType. It is pre-completed if that
 * panel exists and is visible. Activate subscribes to the panel-shown signal and, with
 * IsBlockOtherObjects, turns off the other objects' mesh colliders; DoCompleteAction undoes both.
 * Any hint launch also drops the panel listener.
 */
using System;
using Assets.LanraRa.UI.Core;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.Resources.Scripts.Engine.UI.Core.Mediators.GUI.Bazaar;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.GameLogic.HintsSystem;
using AllaVex.Game.UI;
using UnityEngine;
using Object = UnityEngine.Object;

public class TutorialActionShowPanel : TutorialAction
{
    public Type TargetPanelType;
    //If active all objects of scene couldn't get click event
    public bool IsBlockOtherObjects;
    public MapObjectintTypes TargetObjectType;

    [Inject] 
    public SignalOnShownPopUpPanel jSignalOnShownPopUpPanel { get; set; }
    [Inject]    
    public SignalLaunchHint jSignalLaunchHint { get; set; }

    /// <summary>
    /// Registered once after injection. The handler ignores its arguments and only unsubscribes
    /// OnShownPanel, so panels are ignored until Activate subscribes again.
    /// </summary>
    [PostConstruct]
    public void PostConstruct()
    {
        //Stop waiting for the panel when we're currently on another hint
        jSignalLaunchHint.AddListener((IHint signal, Action<bool> objects) =>
        {
            jSignalOnShownPopUpPanel.RemoveListener(OnShownPanel);
        });
    }

    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null)
        if (ParentFunc())
            return true;

        var panel = UIManager.GetPanel(TargetPanelType);
        if (panel != null && panel.Visible)
            return true;

        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalOnShownPopUpPanel.RemoveListener(OnShownPanel);
        jSignalOnShownPopUpPanel.AddListener(OnShownPanel);

        if (IsBlockOtherObjects)
        {
            ChangeCollidersState(false);
        }
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalOnShownPopUpPanel.RemoveListener(OnShownPanel);
        if (IsBlockOtherObjects)
        {
            ChangeCollidersState(true);
        }
        base.DoCompleteAction(isCancel);
    }

    void ChangeCollidersState(bool state)
    {
        foreach (var obj in jGameManager.CurrentCityMapView.Objects)
        {
            // Objects of the target type keep their collider state so they stay clickable; objects
            // without a model count as others.
            if (obj.MapObjectModel != null && obj.MapObjectModel.MapObjectType == TargetObjectType)
            {
                continue;
            }

            var meshCollider = obj.CacheMonobehavior.GetCacheComponent<MeshCollider>();
            if (meshCollider != null)
            {
                meshCollider.enabled = state;
            }
        }
    }

    void OnShownPanel(UIPanelView obj)
    {
        // This is an exact type match, so a subclass of TargetPanelType does not complete the
        // step.
        if (obj.GetType() == TargetPanelType)
        {
            DoCompleteAction();
        }
    }
}
