namespace Assets.Scripts.Engine.UI.Views.Tooltips
{
    /// <summary>
    /// Which tooltip shows a <see cref="TooltipData"/>.
    /// </summary>
    public enum TooltipType
    {
        /// <summary>A plain message next to an element.</summary>
        Simple,
        /// <summary>A product: its name and where to get it (with a buyout offer for the special items).</summary>
        ProductItems
    }
}
