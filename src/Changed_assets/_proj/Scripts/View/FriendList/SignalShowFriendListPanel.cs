/*
 * Signal carrying a product id, dispatched to open the friend list panel.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.FriendListPanel
{
  public class SignalShowFriendListPanel : Signal<Id<Product>>
  {
  }
}
