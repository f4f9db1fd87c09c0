namespace AllaVex.Engine.UI.Views.ProduceSlotView
{
    /// <summary>
    /// What a production slot of a factory or mine panel shows (ProduceSlotView.CurrentSlotCondition): free for a
    /// product to be dropped on it, a product being made, or a finished product waiting to be collected.
    /// </summary>
    public enum SlotCondition
    {
        Standby,
        MakingProduct,
        Finished
    }
}
