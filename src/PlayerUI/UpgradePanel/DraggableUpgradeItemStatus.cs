/// <summary>
/// The state of a product slot of the upgrade panel (<see cref="DraggableUpgradeItem"/>): no product asked in it,
/// the product already loaded into the building, or still to load, the player having enough of it or not.
/// Only a product still to load can be dragged.
/// </summary>
public enum DraggableUpgradeItemStatus
{
    Empty,
    Loaded,
    ProductEnough,
    ProductNotEnough
}
