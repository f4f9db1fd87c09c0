/*
 * Panel settings whose integer parameters accumulate: each update adds the new int to the stored
 * one, e.g. 5 then 3 gives 8.
 */
using Assets.LanraRa.UI.Core.Views;

namespace AllaVex.Engine.UI
{
    class NanoGemsPanelSettings : UIPanelSettings
    {
        public NanoGemsPanelSettings(UIPanelView panel, object parameters) : base(panel, parameters)
        {
        }

        public override void UpdateSettings(object parameters)
        {
            Parameters = (int)Parameters + (int) parameters;
        }
    }
}
