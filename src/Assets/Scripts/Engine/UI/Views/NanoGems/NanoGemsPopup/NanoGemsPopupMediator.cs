/*
 * Gives the popup's panel mediator its injected NanoGemsPopupView to work with.
 */
using Assets.LanraRa.UI.Core.Views;

namespace Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup
{
    public class NanoGemsPopupMediator : UIPanelMediator
    {
        [Inject]
        public NanoGemsPopupView View { get; set; }
    }
}
