/// <summary>
/// Something the player drags in a panel (a product, a crop, a booster, an upgrade item) and drops on a DragReceiver;
/// the receiver's handlers find out what it is by its class.
/// </summary>
public interface IDraggableItem
{
}
