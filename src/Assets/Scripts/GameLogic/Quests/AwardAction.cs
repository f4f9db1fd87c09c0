using System.Collections.Generic;
using Newtonsoft.Json;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Награда (за квест, достижение, ежедневный бонус...) в том виде, в каком её присылает сервер:
    /// тип награды и список параметров ("value_1", "value_2"...). Наследники разбирают параметры в
    /// InitServerData и начисляют награду в Execute. Сам AwardAction - награда неизвестного типа:
    /// её видно, но начислить нечего.
    /// </summary>
    public class AwardAction : IAwardAction
    {
        [JsonProperty("action_type")]
        public AwardActionTypes AwardType
        {
            get;
            set;
        }

        [JsonProperty("params")]
        public List<SerializebleKeyValuePair> ServerParams = new List<SerializebleKeyValuePair>();

        /// <summary>
        /// Сколько единиц награды получит игрок; награда без количества (например, открытие постройки) - одна.
        /// </summary>
        [JsonIgnore]
        public virtual int AwardCount
        {
            get
            {
                return 1;
            }
        }

        [JsonIgnore]
        public virtual AwardProduct GetAwardProduct
        {
            get { return new AwardProduct(AwardType, AwardCount.ToString()); }
        }

        public virtual void InitServerData()
        {
            if (ServerParams == null)
            {
                ServerParams = new List<SerializebleKeyValuePair>();
            }
        }

        public virtual void Execute()
        {
            if (GetType() == typeof(AwardAction))
            {
                Debug.LogWarning("Award of unknown type " + AwardType + " has nothing to give");
            }
        }

        public virtual string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {
            return baseDescription.Description;
        }
    }
}
