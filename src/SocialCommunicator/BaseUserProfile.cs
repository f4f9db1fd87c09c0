using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace AllaVex.GameLogic.SocialCommunicator.impl
{
    /// <summary>
    /// Профиль пользователя социальной сети: сам игрок (ActiveProfile) или один из его друзей (isFriend).
    /// Имя, пол, год рождения и аватар заполняет коммуникатор сети, когда загружает данные пользователя.
    /// </summary>
    public class BaseUserProfile : ILocalUser
    {
        [JsonProperty("id")]
        public string id { get; set; }

        public virtual string userName { get; set; }

        [JsonIgnore]
        public string Gender { get; set; }

        [JsonIgnore]
        public int BirthYear { get; set; }

        [JsonIgnore]
        public Texture2D image { get; set; }

        [JsonIgnore]
        public bool authenticated { get; set; }

        [JsonIgnore]
        public IUserProfile[] friends { get; set; }

        [JsonIgnore]
        public bool isFriend { get; set; }
    }
}
