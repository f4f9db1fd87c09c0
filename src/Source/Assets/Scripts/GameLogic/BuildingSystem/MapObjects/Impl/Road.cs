using System.Collections;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.Assertions;
using Approximation = UnityEngine.Mathf;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Impl
{
    public class MRoad : MMapObject, IRoad
    {
        [JsonProperty("cost")]
        public Price Price { get; set; }

        [Inject]
        public virtual IPlayerProfile PlayerProfile { get; set; }

        [Inject]
        public virtual IServerCommunicator ServerCommunicator { get; set; }

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public virtual GameObject ContextView { get; set; }

        protected MonoBehaviour CorutineStarter => _corutineStarter ?? (_corutineStarter = ContextView.GetComponent<MonoBehaviour>());
        MonoBehaviour _corutineStarter;

        protected override string MountMapObjectSoundName => string.Empty;
        public override MapObjectintTypes MapObjectType { get { return MapObjectintTypes.Road; } set {} }

        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            IMapBuilding map = prototype as IMapBuilding;
            if (map != null)
            {
                Price = map.Price;
            }
        }

        public override object Clone()
        {
            IRoad newObj = Binder.GetInstance<IRoad>();
            CopyMembersTo(newObj);
            newObj.Price = Price;
            return newObj;
        }

        public override bool MoveMapObject(Vector2F oldPosition, Vector2F newPosition)
        {
            return false;
        }

        public override void MountObject(Vector2F toVector2F)
        {
            if (Price != null)
                PlayerProfile.PlayerResources.BuyItem(Price);
            base.MountObject(toVector2F);
        }

        protected virtual IEnumerator WaitForValidMapId(System.Action onSuccess)
        {
            yield return new WaitWhile(() => MapID.Value < 0);
            onSuccess.Invoke();
        }
    }
}
