/*
 * Declares a laboratory building with a status, research timing, three colour chances and
 * callback-driven start, collect and skip operations for crystal research.
 */
using System;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Crystals.Api;
using AllaVex.GameLogic.Crystals.Impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    /// <summary>
    /// Default numbering makes Error zero, so an unset status reads as Error.
    /// </summary>
    public enum ELaboratoryStatus
    {
        Error,
        ReadyToCollect,
        ReadyToStart,
        WorkInProgress
    }

    public interface ILaboratory : IMapBuilding
    {
        ELaboratoryStatus Status { get; }
        void SaveStartTime();
        float CurrentProducingTime { get; set; }
        /// <summary>
        /// TimeSpan values, while CurrentBuildTime below is a plain double.
        /// </summary>
        TimeSpan buildTimeLeft { get; }
        TimeSpan buildTimeMax { get; }
        double CurrentBuildTime { get; }

        /// <summary>
        /// Results come back through callbacks: research data here, collect data from
        /// CollectCrystalsInLab.
        /// </summary>
        void StartCrystalResearch(Action<IUserCrystalsResearchResultData> onUserCrystalsDataLoaded);
        void CollectCrystalsInLab(Action<IUserCrystalsCollectResultData> onGetAnswer);
        void SkipResearchWaiting();

        double ChanceRed { get; }
        double ChanceGreen { get; }
        double ChanceBlue { get; }
    }
}
