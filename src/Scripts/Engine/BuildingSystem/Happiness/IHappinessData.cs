/*
 * Happiness state for a city: a total percent, a read-only previous percent, and separate lists of
 * buildings that produce or need happiness. Buildings are initialized, added and removed one by
 * one or as a list. UpdateData applies results as Id lists connected to or disconnected from
 * happiness and energy, plus a happiness value.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.Happiness
{
	public interface IHappinessData
	{
		int TotalHappinessPercent { get; set; }

		int PreviousHappinessPercent { get; }

		List<IBuildingProduceHappiness> HappinessProducedBuildings { get; }

		List<IBuildingNeedHappiness> HappinessNeededBuildings { get; }

		void InitializeBuildingsWithHappiness(List<IMapObject> buildings);

		void RemoveBuildingWithHappiness(IMapObject mapObject);

		void AddBuildingWithHappiness(IMapObject mapObject);

		void UpdateData(IMapObject movedBuilding, bool isHappinessEnabled, List<Id<IMapObject>> connectedToHappinessBuildings,
			List<Id<IMapObject>> disconnectedFromHappinessBuildings, List<Id<IMapObject>> connectedToEnergyBuildings, List<Id<IMapObject>> disconnectedFromEnergyBuildings, int happiness);

		/// <summary>
		/// Short overload with source building Ids and a happiness value; clearSource defaults to
		/// true.
		/// </summary>
		void UpdateData(List<Id<IMapObject>> sourceBuildings, int happiness, bool clearSource = true);
	}
}
