/*
 * Builds a hint that points at a buildings-shop button when new buildings are unlocked. One
 * show-panel step for the shop is queued, and the first action depends on its completion check.
 */
using System;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using ActionShowPanel = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionShowPanel;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewNewBuildingsAreAvailable : HintTutorialView
    {
        public GameObject CityShopButton;
        public GameObject FarmShopButton;
        public GameObject HeavyShopButton;

        public override HintType HintType => HintType.NewBuildingsAreAvailable;


        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
                return;

            base.OnHintStarted(hint, onComplete);

            var actionOpenQuests = jInjectionBinder.GetInstance<ActionShowPanel>();
            actionOpenQuests.TargetPanelType = typeof(BuildingsShopPanelView);

            // The first category with a positive count wins, in the order city, farm, heavy; for
            // counts 0, 3 and 5 the farm button is targeted.
            if (jHintsSystem.CityBuildingsCount > 0)
                actionOpenQuests.Init(CityShopButton, true, VeilParams.GetVeilParamWithOffsets(CameraZoomValue));
            else if (jHintsSystem.FarmBuildingsCount > 0)
                actionOpenQuests.Init(FarmShopButton, true, VeilParams.GetVeilParamWithOffsets(CameraZoomValue));
            else if (jHintsSystem.HeavyBuildingsCount > 0)
                actionOpenQuests.Init(HeavyShopButton, true, VeilParams.GetVeilParamWithOffsets(CameraZoomValue));

            actionOpenQuests.IsLookerCollidersActive = false;
            ActionsToDoList.Add(actionOpenQuests);


            // The base step's dependency is the shop step's pre-activation check.
            ActionsToDoList[0].SetDependencyWithAction(actionOpenQuests.PreActivateIsCompletedCheck);
            ActionCompletedCallback();
        }
    }
}
