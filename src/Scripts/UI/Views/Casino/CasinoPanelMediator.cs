/*
 * Mediator for the casino panel, receiving its CasinoPanelView by injection.
 */
using Assets.LanraRa.UI.Core.Views;

namespace AllaVex.Engine.UI.Views.Casino
{
	public class CasinoPanelMediator : UIPanelMediator
	{
		[Inject] public CasinoPanelView View { get; set; }
	}
}
