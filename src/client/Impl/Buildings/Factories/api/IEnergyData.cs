/*
 * Declares read-only energy totals (use, limit, left) and a check of whether enough energy remains
 * for a given building with electricity.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IEnergyData
    {
        int EnergyUse { get; }
        int EnergyLimit { get; }
        int EnergyLeft { get; }

        bool IsEnoughtEnergy(IBuildingWithElectricity electricityBuilding);
    }
}
