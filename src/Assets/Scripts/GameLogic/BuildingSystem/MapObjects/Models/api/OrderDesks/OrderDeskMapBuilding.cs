/*
 * Map building for an order desk that needs no road and always counts as functional; its type and
 * road flag are kept out of JSON. Its attention check looks up the desk for its own sector in the
 * injected desk registry. It raises the order-desk flag when any slot there has enough resources
 * to finish an order.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Newtonsoft.Json;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using AllaVex.GameLogic.GameManager;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Utilities;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.OrderDesks
{
    public class OrderDeskMapBuilding : MapBuilding, IOrderDeskMapBuilding
    {
        [Inject] public IOrderDesks jOrderDesks { get; set; }

        [JsonIgnore]
        public override bool IsNeedRoad =>
                false;

        [JsonIgnore]
        public override MapObjectintTypes MapObjectType
        {
            // The type is fixed, and the setter discards assigned values, so the object always
            // reports OrderDesk.
            get => MapObjectintTypes.OrderDesk;
            set
            {
                
            }
        }

        public override object Clone()
        {
            // Resolving through the binder yields an instance with its injections filled; the base
            // copy then transfers the data into it.
            var clone = Binder.GetInstance<IOrderDeskMapBuilding>();
            CopyMembersTo(clone);
            return clone;
        }

        public override bool IsFunctional()
        {
            return true;
        }

        protected override void AddTroubles(AttentionData data)
        {
            base.AddTroubles(data);

            IOrderDesk orderDesk;
            // When no desk is registered for this sector, the out value stays null and no flag is
            // set.
            jOrderDesks.OrderDesksDictionary.TryGetValue(SectorId.Value, out orderDesk);
            
            if (orderDesk != null && orderDesk.OrderSlotsDictionary != null)
            {
                foreach (var slot in orderDesk.OrderSlotsDictionary)
                {
                    if (slot.Value.IsResourcesEnoughForComplete)
                    {
                        FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.OrderDesk);
                        // One completable slot is enough to set the flag, so the scan stops at the
                        // first one.
                        break;
                    }
                }
            }
        }
    }
}
