/*
 * Holds a panel and its parameters; UpdateSettings replaces the parameters, and subclasses may
 * combine them instead.
 */
using Assets.LanraRa.UI.Core.Views;

namespace AllaVex.Engine.UI
{
    class UIPanelSettings
    {
        public UIPanelView Panel;
        public object Parameters;

        public UIPanelSettings(UIPanelView panel, object parameters)
        {
            Panel = panel;
            Parameters = parameters;
        }

        public virtual void UpdateSettings(object parameters)
        {
            Parameters = parameters;
        }
    }
}
