using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.ExternalServices.Model.api
{
    /// <summary>
    /// Results come back through the Signal properties rather than as return values, since
    /// RequestEnabledVideo and ShowVideo return void. Only IsVideoAdAvailable can be polled
    /// directly. Initialize takes appId, userId and securityToken as plain strings.
    /// </summary>
    public interface IAdsWrapper
    {
        //// --------------------------------------------------------------------
        //// Core
        
        // Сигнал инициализации сервиса Unity Ads. 
        Signal Initialized { get; }

        // Сигнал о то том, что возможно включить к просмотру видео для ADS. bool - доступен ли просмотр видео для рекламы.
        Signal<bool> VideoEnabled { get; }

        // Сигнал о начале просмотра видео для рекламы.
        Signal VideoVatching { get; }

        // Сигнал об окончании просмотра видео для рекламы. bool - информация, был ли досмотрен до конца ролик или нет.
        Signal<bool> VideoVatched { get; }

        // --------------------------------------------------------------------

        // Флаг, показывающий, доступен ли просмотр видео для рекламы.
        bool IsVideoAdAvailable { get; }
        // Включает обязательную инициализацию перед началим работы с сервисом.
        void Initialize(string appId, string userId, string securityToken);

        // Включает/выключает подробное логирования для Ads.
        void EnableDebug(bool enable);

        // --------------------------------------------------------------------

        // Запрашивает видео — обязательный метод, так как сервер Unity Ads 
        // сам не следит за состоянием объекта и не делает запросы сам.
        void RequestEnabledVideo();

        // Выводит видео для рекламы.
        void ShowVideo();
    }
}
