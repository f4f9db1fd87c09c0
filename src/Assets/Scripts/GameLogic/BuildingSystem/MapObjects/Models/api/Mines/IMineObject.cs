using System;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.Crystals.Impl;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines
{
    /// <summary>
    /// Шахта: производственная постройка с электричеством, добывающая продукцию в слотах
    /// </summary>
    public interface IMineObject : IBuildingWithElectricity, IProductionBuilding
    {
        /// <summary>
        /// Доступное количество слотов
        /// </summary>
        int AvailableSlotsCount { get; set; }

        int SlotPremiumPrice { get; }

        SignalOnMineProduceSlotStarted jSignalOnMineProduceSlotStarted { get; set; }

        OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }

        /// <summary>
        /// Текущий слот с производимым ресурсом, с наименьшим оставшимся временем
        /// </summary>
        IProduceSlot GetCurrentSlot();

        void StartProduceGood(IProducingItemData producingItemData, Id<IProduceSlot> slotId, Action onSuccess = null, Action onFailure = null);

        void BoostProduction(Id<IProduceSlot> slotId, ECrystallColor crystalColor);

        void UnlockSlot(IProduceSlot produceSlot);
    }
}
