/*
 * Declares a UI panel view type that adds nothing to UIPanelView.
 */
using Assets.LanraRa.UI.Core.Views;

public class TutorialFullUIBlocker : UIPanelView
{
}
