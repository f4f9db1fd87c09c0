/*
 * Lists UI panel kinds: top level, child, world and child tab.
 */
namespace Assets.LanraRa.UI.Core.Views
{
    public enum PanelType
    {
        TopLevel,
        Child,
        World,
        ChildTab,
    }
}
