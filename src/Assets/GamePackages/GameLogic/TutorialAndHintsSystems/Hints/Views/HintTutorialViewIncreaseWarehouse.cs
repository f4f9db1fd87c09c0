/*
 * Builds a hint that sends the player to the warehouse panel. One show-panel step is queued on the
 * warehouse button, with a veil derived from the camera zoom and a tap pointer, and the first UI
 * tap after activation hides the overlay.
 */
using System;
using strange.extensions.mediation.impl;
using Assets.Scripts.Engine.UI.Views.Warehouse;
using Assets.LanraRa.Input.InputController;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using ActionShowPanel = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionShowPanel;
using UnityEngine.UI;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewIncreaseWarehouse : HintTutorialView
    {
        #region Inject

        [Inject]
        public SignalOnUiTap jSignalOnUiTap { get; set; }

        #endregion

        public Button WarehouseButton;

        public override HintType HintType => HintType.IncreaseWarehouse;

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
                return;

            base.OnHintStarted(hint, onComplete);

            var actionShowWarehousePanel = jInjectionBinder.GetInstance<ActionShowPanel>();
            actionShowWarehousePanel.TargetPanelType = typeof(WarehouseView);
            // The veil starts from the offsets given for CameraZoomValue, then its pointer mode is
            // switched to Tap.
            var veilParam = VeilParams.GetVeilParamWithOffsets(CameraZoomValue);
            veilParam.PointerMode = PointerMode.Tap;
            actionShowWarehousePanel.Init(WarehouseButton.gameObject, true, veilParam);
            actionShowWarehousePanel.IsLookerCollidersActive = false;
            actionShowWarehousePanel.OnActivate += () =>
            {
                // AddOnce means only the first tap hides the overlay; later taps do nothing here.
                jSignalOnUiTap.AddOnce((o) =>
                {
                    jTutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
                });
            };
            ActionsToDoList.Add(actionShowWarehousePanel);

            ActionCompletedCallback();
        }
    }
}
