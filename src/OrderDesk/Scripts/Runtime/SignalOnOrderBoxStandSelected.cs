using AllaVex.GameLogic.OrderDesk;
using strange.extensions.signal.impl;

/// <summary>
/// The player tapped an order box of a sector's order desk panel: the panel selects that order and shows it.
/// </summary>
public class SignalOnOrderBoxStandSelected : Signal<IOrderSlot>
{
}
