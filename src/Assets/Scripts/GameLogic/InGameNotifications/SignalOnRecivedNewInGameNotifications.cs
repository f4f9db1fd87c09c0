namespace AllaVex.GameLogic.InGameNotifications
{
    using System.Collections.Generic;
    using strange.extensions.signal.impl;

    /// <summary>
    /// Список сообщений игрока изменился (пришли новые с сервера, добавлено или использовано сообщение):
    /// передаёт весь текущий список.
    /// </summary>
    public class SignalOnRecivedNewInGameNotifications : Signal<List<IInGameNotification>>
    {
    }
}
