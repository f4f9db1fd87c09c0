/*
 * Declares two enums, the current input action and the input state, and each starts with None.
 */
namespace Assets.LanraRa.Input.InputController
{
    public enum InputCurrentAction
    {
        None,
        ScrollMap,
        DragObject,
        ZoomMap,
    }

    public enum InputState
    {
        None,
        Ground,
        UI,
        Building,
    }
}
