/*
 * Decides whether a map object shows an upgrade icon and manages the icon's lifetime. ShowIcon
 * runs IsIconCanBeShown; when it fails, any held view is released through FreeView, and when it
 * passes, a view is fetched from the world-space canvas on first need and pointed at Target. The
 * checks cover friend mode, tutorial completion, a constructed model with a positive map id,
 * roads, build mode and locked sectors. A locked building keeps its view unless FreeView is
 * forced, and DisposeComponent always releases and clears the view. Both ShowIcon and HideIcon
 * dispatch SignalOnUpgradeAbilityStateChanged with true.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.Utilities;
using AllaVex.StrangeIoC;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.WorldSpaceUI
{
    public class UpgradeAbilityComponent : MapObjectViewComponent
    {

        public Signal<bool> SignalOnUpgradeAbilityStateChanged = new Signal<bool>();

        [Inject] public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IHardTutorial jHardTutorial { get; set; }
        [Inject] public IConstructionController jConstructionController { get; set; }
        [Inject] public ISectorStatusUtil jSectorStatusUtil { get; set; }


        public UpgradeAbilityView UpgradeAbilityView { get; set; }
        public  void HideIcon()
        { 
            SignalOnUpgradeAbilityStateChanged.Dispatch(true);
            if (UpgradeAbilityView != null)
                UpgradeAbilityView.FreeObject();
        }

        public  void ShowIcon()
        {
            if (InitBeforeShow())
            {
                UpgradeAbilityView.ShowIcon(Target);
            }
            SignalOnUpgradeAbilityStateChanged.Dispatch(true);
        }
        public override void DisposeComponent()
        {
            if (UpgradeAbilityView != null)
            {
                UpgradeAbilityView.FreeObject();
                UpgradeAbilityView = null;
            }

            base.DisposeComponent();
        }

        private bool InitBeforeShow()
        {
            if (!IsIconCanBeShown())
            {
                if (UpgradeAbilityView != null)
                    FreeView();
                return false;
            }

            if (UpgradeAbilityView == null) 
                UpgradeAbilityView = jWorldSpaceCanvas.GetUpgradeAbilityView();
            return true;
        }
        /// <summary>
        /// Example: with IsLocked true and force false the method returns early and the icon stays;
        /// with force true the view is freed and the reference cleared.
        /// </summary>
        public void FreeView(bool force = false)
        {
            if (Target != null)
            {
                var mapBuilding = Target.MapObjectModel as IMapBuilding;
                if (mapBuilding != null && !force && mapBuilding.IsLocked)
                    return;
            }

            if (UpgradeAbilityView != null)
            {
                UpgradeAbilityView.FreeObject();
                UpgradeAbilityView = null;
            }
        }

        /// <summary>
        /// Example: a headquarters in a locked sector still passes the sector check, while any
        /// other constructed building there returns false. A MapId of 0 fails, as does any road
        /// model.
        /// </summary>
        protected bool IsIconCanBeShown()
        {
            if (jGameManager.IsFriendMode)
                return false;
            if (!jHardTutorial.IsTutorialCompleted)
                return false;
            if (Target == null || Target.MapObjectModel == null)
                return false;
            if (!Target.MapObjectModel.IsConstructed || Target.MapId.Value <= 0)
                return false;
            if (Target.MapObjectModel is AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IRoad)
                return false;
            if (jConstructionController.IsBuildModeEnabled)
            {
                return false;
            }
            if (jSectorStatusUtil.IsSectorLocked(Target) && !jSectorStatusUtil.IsHeadQuarter(Target.MapObjectModel))
                return false;
            return true;
        }
    }
}
