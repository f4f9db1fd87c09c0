namespace AllaVex.Engine.UI.Extensions.LoaderPanel
{
    /// <summary>
    /// What the preloader covers (each has its own number of loading steps): the first loading of the game,
    /// the reload of the game, the loading of a sector.
    /// </summary>
    public enum LoaderPanelType
    {
        LoadGame,
        ReloadGame,
        LoadSector
    }
}
