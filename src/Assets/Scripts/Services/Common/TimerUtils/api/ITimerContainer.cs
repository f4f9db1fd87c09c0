namespace Assets.Scripts.Services.Common.TimerUtils.api
{
    /// <summary>
    /// A model that runs its own timer (a growing field, a production slot): it can start that timer again
    /// from the time left it holds.
    /// </summary>
    public interface ITimerContainer
    {
        void RefreshTimerTimeout();
    }
}
