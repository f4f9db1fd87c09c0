/*
 * This tutorial step is skipped only when a parent condition exists and returns true, and it adds
 * no signal of its own.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;


using Assets.Scripts.GameLogic.TutorialSystem.impl;
using UnityEngine;

public class TutorialActionPressButton : TutorialAction
{
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null) 
        if (ParentFunc())
            return true;

        return false;
    }
}
