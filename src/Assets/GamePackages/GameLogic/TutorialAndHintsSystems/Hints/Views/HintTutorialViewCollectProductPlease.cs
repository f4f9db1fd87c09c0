/*
 * Builds a hint that points the player at a building's ready product so it gets collected. One
 * ship-product step is queued: it targets the product's tap area on the world-space canvas, moves
 * the camera to the trouble building on activation, and hides its looker when a mine or factory
 * panel opens. The first action depends on that step's completion check.
 */
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.Engine.UI.Views.FactoryPanelView;
using System;
using ActionShowPanel = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionShowPanel;
using ActionShipProductFromFactory = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionShipProductFromFactory;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewCollectProductPlease : HintTutorialView
    {

        #region Inject

        [Inject]
        public IWorldSpaceCanvas WorldSpaceCanvas { get; set; }
        [Inject]
        public SignalOnShownPanel jSignalOnShownPopUpPanel { get; set; }

        #endregion

        private IHint _hint;

        public override HintType HintType => HintType.CollectProductPlease;

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
                return;

            base.OnHintStarted(hint, onComplete);
            _hint = hint;

            var actionShip = jInjectionBinder.GetInstance<ActionShipProductFromFactory>();
            // GetUncollectedProduct is passed as a delegate, so the product item is searched for
            // when the step needs its target.
            actionShip.Init(GetUncollectedProduct, veilParams: null);
            actionShip.OnActivate += delegate
            {
                var mapObject = FindMapObjectByID(hint.TroubleBuildingID);

                if (mapObject != null)
                {
                    actionShip.SetCamera(GetCorrectPosition(mapObject), CameraZoomValue);
                }
                actionShip.IsLookerCollidersActive = false;
                jSignalOnShownPopUpPanel.AddListener((view) =>
                {
                    if (view is MinePanelView || view is FactoryPanelView)
                        actionShip.HideLooker();
                });
            };

            // Ties the step to the hint's building, the same ID that GetUncollectedProduct matches
            // against.
            actionShip.BuildingWithReadyProducts = hint.TroubleBuildingID;
            ActionsToDoList[0].SetDependencyWithAction(actionShip.PreActivateIsCompletedCheck);
            ActionsToDoList.Add(actionShip);
            ActionCompletedCallback();
        }

        GameObject GetUncollectedProduct()
        {
            // Every current item is cast to ReadyProductItem and matched by its map object's
            // MapID; if none matches, Find returns null and reading ButtonTapArea throws.
            var productItem = (ReadyProductItem)WorldSpaceCanvas.ReadyProudctsController.ItemContainer.CurrentItems.Find(item => ((ReadyProductItem)item).MapObjectView.MapObjectModel.MapID == _hint.TroubleBuildingID);
            return productItem.ButtonTapArea;
        }

        /// <summary>
        /// Resolves the trouble building's GameObject from the map view of the hint's sector.
        /// </summary>
        private GameObject FindTargetMapObject()
        {
            Assets.Scripts.Engine.BuildingSystem.CityMap.CityMapView mapView = jGameManager.GetMapView(_hint.TargetSector);
            return mapView.GetMapObjectById(_hint.TroubleBuildingID).gameObject;
        }
    }
}
