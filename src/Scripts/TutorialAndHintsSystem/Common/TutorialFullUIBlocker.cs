/*
 * UI panel that only exposes a blocker Button and Image as fields for other code to wire and
 * recolour.
 */
using Assets.LanraRa.UI.Core.Views;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialFullUIBlocker : UIPanelView
    {
        public Button BlockerButton;
        public Image BlockerImage;
    }
}
