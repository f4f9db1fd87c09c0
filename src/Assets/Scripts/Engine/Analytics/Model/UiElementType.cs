/*
 * Panel is set to 0; Tab, Button and Popup follow as 1, 2 and 3.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    public enum UiElementType
    {
        Panel = 0,
        Tab,
        Button,
        Popup
    }
}
