namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    /// <summary>
    /// One state's view of a trade card; while the server answers, it takes no taps.
    /// </summary>
    public interface ILotView
    {
        void WaitForServer(bool isWait);
    }
}
