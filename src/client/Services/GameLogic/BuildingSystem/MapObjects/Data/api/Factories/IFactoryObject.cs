/*
 * Declares a factory that is both a production building and a building with electricity. It adds
 * slot counts and prices, an active slot, a start signal, slot unlocking and crystal boosting.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.signal.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories
{
    public interface IFactoryObject : IBuildingWithElectricity, IProductionBuilding
    {
        int AvailableSlotsCount { get; set; }
        int SlotPremiumPrice { get; }
        IProduceSlot CurrentActiveSlot { get; set; }
        SignalFactoryProduceSlotStarted jSignalFactoryProduceSlotStarted { get; set; }

        IProduceSlot GetCurrentSlot();
        /// <summary>
        /// Both callbacks default to null, so callers may leave them out.
        /// </summary>
        void StartProduceGood(IProducingItemData producingItemData, Id<IProduceSlot> slotId, System.Action onSuccess = null, System.Action onFailure = null);
        int GetSlotPrice();

        int GetFreeEnabledSlotsCout();

        /// <summary>
        /// Boosts a slot, found by its id, with a crystal colour.
        /// </summary>
        void BoostProduction(Id<IProduceSlot> slotId, Crystals.Impl.ECrystallColor crystalId);
        void UnlockSlot(IProduceSlot produceSlot);
    }
}
