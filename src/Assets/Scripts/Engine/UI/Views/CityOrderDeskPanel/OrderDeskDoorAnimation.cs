namespace Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel
{
    /// <summary>
    /// The animations of a truck slot's door (TruckSlotView.AnimationsNames gives each one's clip): opening and
    /// closing, or jumping to the opened or closed state when the door is already nearly there.
    /// </summary>
    public enum OrderDeskDoorAnimation
    {
        OpenDoor,
        CloseDoor,
        DoorClosed,
        DoorOpened
    }
}
