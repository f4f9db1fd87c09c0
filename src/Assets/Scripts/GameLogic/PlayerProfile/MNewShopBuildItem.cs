/*
 * Keeps the set of building type ids that the shop marks as new, and stores it in PlayerPrefs as a
 * comma-separated string. After injection it subscribes to player level-ups and loads the saved
 * ids. Each level-up adds the types that unlock at the new level and the types with a count-limit
 * entry for that level, then saves. Removing a type saves again, and IsNewBuilding answers from
 * the in-memory list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

/// <summary>
/// Новое здание для магазина.
/// Сохраняет список новых зданий
/// </summary>
namespace AllaVex.Engine.UI
{

    public class MNewShopBuildItem : INewShopBuildItem
    {

        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public IBuildingsUnlockData jBuildingsUnlockData { get; set; }
        /// <summary>
        /// Сигнал о повышении уровня игрока
        /// </summary>
        [Inject] public UserLevelUpSignal jOnLevelUpSignal { get; set; }
        /// <summary>
        /// Данные о зданиях с лимитами
        /// </summary>
        [Inject] public IBuildingsForPlayerLevelCount jBuildingsForPlayerLevelCount { get; set; }
        /// <summary>
        /// Raw values of building type ids. Every add checks Contains first, so the list holds no
        /// duplicates.
        /// </summary>
        private List<int> _newBuildingsList = new List<int>();

        #region API

        [PostConstruct]
        public void PostConstructInit()
        {
            // The listener is added before saved data loads, and both steps happen once after
            // injection.
            jOnLevelUpSignal.AddListener(OnLevelUpSignal);
            CheckSavedBuildings();
        }

        public void SaveNewBuildings()
        {
            string newBuilds = null;
            // Each id is written with a leading comma, so [3, 7] becomes ",3,7". The empty first
            // piece this creates is skipped when loading.
            for (int i = 0; i < _newBuildingsList.Count; i++)
            {
                newBuilds += ("," + _newBuildingsList[i]);
            }
            PlayerPrefs.SetString("NewBuildings", newBuilds);
            PlayerPrefs.Save();

        }

        /// <summary>
        /// Удаляет здание из списка новых (например, игрок его уже добавил)
        /// </summary>
        /// <param name="buildingType">Id типа здания</param>
        public void RemoveBuildingFromNew(Id<IMapObjectType> buildingType)
        {
            if (_newBuildingsList.Contains(buildingType.Value))
            {
                _newBuildingsList.Remove(buildingType.Value);
                SaveNewBuildings();
            }
        }

        /// <summary>
        /// Определяет, является ли здание новым.
        /// </summary>
        /// <param name="buildingType">Id типа здания</param>
        /// <returns></returns>
        public bool IsNewBuilding(Id<IMapObjectType> buildingType)
        {
            return _newBuildingsList.Contains(buildingType.Value);
        }

        #endregion

        #region PrivateAPI

        private void CheckSavedBuildings()
        {
            // A missing key comes back as an empty string, which leaves the list as it was. Each
            // non-empty piece is read with int.Parse, so any non-numeric piece throws.
            string serBData = PlayerPrefs.GetString("NewBuildings");

            if (!string.IsNullOrEmpty(serBData))
            {
                string[] strBuilds = serBData.Split(',');

                for (int i = 0; i < strBuilds.Length; i++)
                {
                    if (!string.IsNullOrEmpty(strBuilds[i]))
                    {
                        int newBuild = int.Parse(strBuilds[i]);
                        if (!_newBuildingsList.Contains(newBuild))
                        {
                            _newBuildingsList.Add(newBuild);
                        }
                    }
                }
            }
        }

        private void CheckBuildingsAfterLvlUp(int newLvl)
        {
            // UnlockLevels maps a type id to its unlock level. Only an exact match with the new
            // level adds the type, so a type unlocking at 5 is added when the player reaches 5.
            foreach (var unlockBuild in jBuildingsUnlockData.UnlockLevels)
            {
                if (unlockBuild.Value == newLvl)
                {
                    if (!_newBuildingsList.Contains(unlockBuild.Key.Value))
                    {
                        _newBuildingsList.Add(unlockBuild.Key.Value);
                    }
                }
            }
            // Limited buildings are checked before saving, so one save stores the results of both
            // checks.
            CheckBuildingsWithLimits(newLvl);
            SaveNewBuildings();

        }

        /// <summary>
        /// Проверка новых зданий с ограничеием на количество (после повышения уровня игрока)
        /// </summary>
        /// <param name="newLvl">Новый уровень игрока</param>
        private void CheckBuildingsWithLimits(int newLvl)
        {
            // Each value is keyed by player level. A type is added when its map has an entry for
            // exactly the new level.
            foreach (var builds in jBuildingsForPlayerLevelCount.BuildingsMinLevel)
            {
                if(builds.Value.ContainsKey(newLvl) && !_newBuildingsList.Contains(builds.Key.Value))
                { 
                    _newBuildingsList.Add(builds.Key.Value);
                }
            }
        }

        private void OnLevelUpSignal(LevelUpStructure levelUpStructure)
        {
            CheckBuildingsAfterLvlUp(levelUpStructure.lvlAfterLvlUp);
        }
        #endregion

    }
}
