/*
 * Declares one production slot. It holds the entry being produced, elapsed and total producing
 * time, and lock, waiting and boost state. It exposes signals for start, finish, boost activation
 * and OnPayedOperationNotActual.
 */
using System.Runtime.Serialization;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Crystals.Impl;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories
{
    public interface IProduceSlot
    {
        bool IsWaitingResponse { get; set; }
        bool IsUnlocked { get; set; }
        Signal<ECrystallColor> OnBoostActivate { get; } 
        
        /// <summary>
        /// Only readable; tagged with IgnoreDataMember, the attribute data-contract serializers use
        /// to exclude a member.
        /// </summary>
        [IgnoreDataMember]
        bool IsFinishedProduce { get; }

        float CurrentProducingTime { get; set; }
        float TimeToProduce { get; }

        int UnlockPremiumPrice { get; set; }

        IProducingItemData ItemDataIsProducing { get; set; }

        int Id { get; set; }
        Id<IProduceSlot> SlotId { get; set; }

        /// <summary>
        /// Takes the entry to produce, a float total time and a separate int time for one product.
        /// </summary>
        void StartProduceGood(IProducingItemData itemData, float timeToProduce, int oneProductTime);

        bool ResumeProduceGood();

        void SkipTimer();

        void AddTimeToProduce(float totalTimeToProduce);
       
        /// <summary>
        /// Passes listeners the slot and an item entry together, so neither has to be read back
        /// from elsewhere.
        /// </summary>
        Signal<IProduceSlot, IProducingItemData> OnFinishProduceGood { get; }
        Signal OnStartProduceGood { get; }

        /// <summary>
        /// Read-only here; the boost is changed through SetBoost with a crystal colour.
        /// </summary>
        bool IsBoosted { get; }
        ECrystallColor BoostColor { get; }

        void SetBoost(ECrystallColor color);

        void ClearSlot();

        void RefreshTimerTimeout();

        void MakeFirstFakeTick();

        Signal OnPayedOperationNotActual { get; }
    }
}
