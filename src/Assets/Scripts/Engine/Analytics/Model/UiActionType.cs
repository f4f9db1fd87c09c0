/*
 * Only Click is set to 0; Show and Hide follow as 1 and 2.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    public enum UiActionType
    {
        Click = 0,
        Show,
        Hide
    }
}
