using Assets.LanraRa.Utilities.Sprites;

namespace Assets.Scripts.Engine.ExternalServices.Model.api
{
    /// <summary>
    /// The handler receives only the message text.
    /// </summary>
    public delegate void DidReceiveNotification(string message);

    public interface IPlayerSupportWrapper
    {
        // Открывает панель со списком разделов FAQ и комьюнити.
        void ShowFAQs();

        // Открываем панель со списком обращений в тех. поддержку для данного мобильного пользователя.
        void ShowConversation();

        /// <summary>
        /// This is a standard C# event: the wrapper holds a reference to each subscriber until it
        /// unsubscribes.
        /// </summary>
        event DidReceiveNotification NotificationReceived;

        // Открывает панель FAQ c указанной в skin секции.
        void ShowFAQSection();

        // Открывает панель FAQ c указанной в skin статьей.
        void ShowFAQ();
    }
}
