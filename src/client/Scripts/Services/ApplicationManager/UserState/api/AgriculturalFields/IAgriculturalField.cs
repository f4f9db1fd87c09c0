/*
 * Declares a field building that also acts as a timer container. It holds the plant entry being
 * grown, a growth state, the remaining time, the selectable plants, and fertilizer and harvesting
 * flags. It signals when growing starts, harvesting starts and ends, and growing finishes.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Services.Common.TimerUtils.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields
{
    public interface IAgriculturalField : IMapBuilding, ITimerContainer
    {
        IProducingItemData CurrentGrowingPlant { get; set; }
        AgriculturalFieldState CurrentState { get; }
        float GrowingTimeLeft { get; set; }
        /// <summary>
        /// An int view of GrowingTimeLeft, read-only while the float is settable.
        /// </summary>
        int GrowingTimeLeftInt { get; }
        List<IProducingItemData> AvaliablePlants { get; set; }

        Signal OnGrowingStart { get; }
        Signal OnHarvestStarted { get; }
        /// <summary>
        /// Carries a bool outcome, unlike the parameterless start signals.
        /// </summary>
        Signal<bool> OnHarvestEnded { get; }
        Signal<IProducingItemData> OnFinishGrowing { get; }

        Id<Product> FertilizerProductId { get; set; }
        bool IsFertilized { get; }

        bool IsHarvesting { get; set; }

        /// <summary>
        /// Takes a hard cost, while the other field actions take no price.
        /// </summary>
        void SkipGrowingTimer(int hardCost);
        void FertilizeGrowingTimer();
        void StartHarvesting();
        /// <summary>
        /// Takes the entry to grow; OnFinishGrowing later passes an entry back to listeners.
        /// </summary>
        void StartGrowing(IProducingItemData plant);
    }
}
