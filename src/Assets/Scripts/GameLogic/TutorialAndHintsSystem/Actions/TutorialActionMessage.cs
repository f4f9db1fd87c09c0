/*
 * Completes a tutorial step on the player's next tap. Ground taps always count, while UI taps
 * count only when the tapped object carries a TutorialFullUIBlocker component. Under a hard or
 * soft tutorial view, Activate also shows the shared full-screen blocker and treats a click on its
 * button as a tap.
 */
using Assets.LanraRa.Input.InputController;
using TMPro;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    #region Using

    using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
    using global::AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;

    #endregion

    public class TutorialActionMessage : TutorialAction
    {
        [Inject] public SignalOnGroundTap jSignalOnGroundTap { get; set; }
        [Inject] public SignalOnUiTap jSignalOnUiTap { get; set; }

        public override void Activate()
        {
            base.Activate();
            jSignalOnGroundTap.AddListener(OnTapInput);
            jSignalOnUiTap.AddListener(OnTapInputUI);

            if (ParentView is HardTutorialView || ParentView is SoftTutorialView)
            {
                jTutorialViewSharedControls.FullBlockerGUI.Show();
                jTutorialViewSharedControls.FullBlockerGUI.BlockerButton.onClick.AddListener(OnTapInput);
            }
        }

        public void OnTapInput()
        {
            DoCompleteAction();
        }

        public void OnTapInputUI(object o)
        {
            GameObject button = o as GameObject;
            // The as cast yields null for anything that is not a GameObject, so such payloads and
            // other UI objects are ignored.
            if (button != null && button.GetComponent<TutorialFullUIBlocker>() != null) DoCompleteAction();
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            // The blocker is hidden and its click listener removed whatever the parent view,
            // before the signal listeners are dropped and the base completion runs.
            jTutorialViewSharedControls.FullBlockerGUI.BlockerButton.onClick.RemoveListener(OnTapInput);
            jTutorialViewSharedControls.FullBlockerGUI.Hide();
            RemoveListeners();

            base.DoCompleteAction(isCancel);
        }

        public void RemoveListeners()
        {
            jSignalOnGroundTap.RemoveListener(OnTapInput);
            jSignalOnUiTap.RemoveListener(OnTapInputUI);
        }
    }
}
