/*
 * Opens the friend list panel whenever the show signal fires, showing the view and then passing
 * the signal's product id on to it.
 */
using Assets.LanraRa.UI.Core.Views;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.FriendListPanel
{
  public class FriendListPanelMediator : UIPanelMediator
  {
    [Inject] 
    public SignalShowFriendListPanel jSignalShowFriendListPanel { get; set; }

    [Inject] 
    public FriendListPanelView View { get; set; }

    public override void OnRegister()
    {
      base.OnRegister();

      jSignalShowFriendListPanel.AddListener(productId =>
      {
        View.Show();
        View.UpdatePanel(productId);
      });
    }
  }
}
