namespace Assets.Scripts.Engine.Analytics.Model.api
{
    /// <summary>
    /// Exposes only initialization; the interface has no method for sending events.
    /// </summary>
    public interface IAppsFlyerWrapper
    {
        // Статус отдаёт полезную информацию, например, isFirstLaunch, умеет дефферед диплинки и тд
        void InitAnalitics();
    }
}
