namespace AllaVex.GameLogic.InGameNotifications
{
    using System;
    using Assets.LanraRa.Utilities;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using ServerCommunication.Models.Api;

    /// <summary>
    /// Сообщение в почте игрока (/v1/user/player-notification): заголовок, текст и данные ("rules"),
    /// которые понимают наследники по типу сообщения. Сообщение неизвестного типа просто читается.
    /// </summary>
    public class InGameNotification : IInGameNotification
    {
        [JsonProperty("id")]
        public Id<IInGameNotification> NotificationId { get; set; }

        [JsonProperty("created_at")]
        public int RecivedUnixTime { get; set; }

        [JsonIgnore]
        public DateTime RecivedTime
        {
            get { return DateTimeOffset.FromUnixTimeSeconds(RecivedUnixTime).LocalDateTime; }
        }

        [JsonProperty("is_read")]
        public bool IsRead { get; set; }

        [JsonProperty("type")]
        public NotificationTypes NotificationType { get; protected set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("message")]
        public string Description { get; set; }

        /// <summary>
        /// Данные сообщения, своя форма для каждого типа.
        /// </summary>
        [JsonProperty("rules")]
        protected JToken Rules { get; set; }

        [Inject, JsonIgnore]
        public IServerCommunicator jServerCommunicator { get; set; }

        /// <summary>
        /// Сервер принял использование сообщения (InGameNotificationsManager.UseNotification).
        /// </summary>
        public virtual void UseNotification()
        {
            IsRead = true;
        }

        /// <summary>
        /// Сообщение только что пришло с сервера.
        /// </summary>
        public virtual void OnNotificationLoad()
        {
        }

        public virtual void Send()
        {
            jServerCommunicator.CreateNotification(NotificationType, Title, Description, Rules, created =>
            {
                if (created != null && created.NotificationId != null)
                {
                    NotificationId = created.NotificationId;
                }
            });
        }

        protected int GetRulesInt(string key)
        {
            if (Rules == null || Rules.Type != JTokenType.Object)
            {
                return 0;
            }

            JToken value = Rules[key];
            int result;
            return value != null && int.TryParse(value.ToString(), out result) ? result : 0;
        }
    }
}
