using strange.extensions.signal.impl;

/// <summary>
/// Загружен список друзей игрока: передаёт, сколько у него друзей в игре.
/// </summary>
public class OnFriendsAmountCheckSignal : Signal<int>
{
}
