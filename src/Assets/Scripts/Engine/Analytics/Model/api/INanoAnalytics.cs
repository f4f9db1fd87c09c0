using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;

namespace Assets.Scripts.Engine.Analytics.Model.api
{
    /// <summary>
    /// The SendEvent overload is chosen at compile time by the event data type, and a null literal
    /// for eventData is ambiguous between them. Every overload also takes an AnalyticsType.
    /// </summary>
    public interface INanoAnalytics {
        // Статус отдаёт полезную информацию, например, isFirstLaunch, умеет дефферед диплинки и тд
        void InitAnalitics();

        // Отправляет событие внешним сервисам для аналитики, в конкретном формате 
        void SendEvent(IApBillingEventData eventData, AnalyticsType analyticsType);

        // Отправляет событие внешним сервисам для аналитики, в конкретном формате 
        void SendEvent(UserProfileEventData eventData, AnalyticsType analyticsType);

        // Отправляет событие внешним сервисам для аналитики, в конкретном формате 
        void SendEvent(CustomEventData eventData, AnalyticsType analyticsType);
    }
}
