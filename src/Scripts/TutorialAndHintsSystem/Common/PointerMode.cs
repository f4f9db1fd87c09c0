namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    /// <summary>
    /// How the tutorial hand points at the highlighted object (VeilParams.PointerMode, PointerSet.ShowPointer):
    /// hidden, tapping on the object, dragging from the object to VeilParams.DragTargetObject,
    /// or, while a building is being placed, a click on the confirm button (the place is free)
    /// or an "ok" hand (the place is taken, move the building first).
    /// </summary>
    public enum PointerMode
    {
        Invisible = 0,
        Tap = 1,
        Drag = 2,
        Click = 3,
        OkHand = 4,
    }
}
