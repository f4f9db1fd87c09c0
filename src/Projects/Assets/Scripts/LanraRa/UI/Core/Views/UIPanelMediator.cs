using strange.extensions.mediation.impl;

namespace Assets.LanraRa.UI.Core.Views
{
    /// <summary>
    /// Base mediator of the UI panels: gets the panel view it mediates injected as <see cref="View"/>
    /// (the derived mediators inject it again as their own panel type).
    /// </summary>
    public class UIPanelMediator : Mediator
    {
        [Inject] public UIPanelView View { get; set; }
    }
}
