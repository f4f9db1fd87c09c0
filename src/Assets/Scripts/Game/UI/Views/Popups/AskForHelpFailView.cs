/*
 * Popup view that adds nothing to BasePopupView's result-reporting behavior.
 */
namespace Assets.Scripts.Engine.UI.Views.Popups
{
    public class AskForHelpFailView : BasePopupView
    {
    }
}
