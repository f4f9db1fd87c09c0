using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.FriendListPanel
{
  /// <summary>
  /// Список друзей на панели друзей обновлён: передаёт, сколько в нём друзей.
  /// </summary>
  public class OnFriendsUpdatedSignal : Signal<int>
  {
  }
}
