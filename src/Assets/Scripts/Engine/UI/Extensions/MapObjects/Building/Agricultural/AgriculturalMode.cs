namespace AllaVex.Engine.UI.Extensions.Agricultural
{
    /// <summary>
    /// What the agricultural panel offers for the selected field: seeds to plant on an empty field, the fertilizer
    /// while the crop grows, the harvest once it is ripe.
    /// </summary>
    public enum AgriculturalMode
    {
        Growing,
        Fertilize,
        Harvesting
    }
}
