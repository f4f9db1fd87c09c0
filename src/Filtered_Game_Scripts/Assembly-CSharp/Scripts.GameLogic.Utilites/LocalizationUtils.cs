/*
 * Helpers that turn ids and types into display text. Each Get*Text method builds a key through
 * LocalizationKeyConstants and looks it up through LocalizationMLS. SafeFormat guards
 * string.Format.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.Utilites;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;
using UnityEngine;

namespace AllaVex.GameLogic.Utilites
{
    public static class LocalizationUtils
    {
        public static string SafeFormat(string format, params object[] args)
        {
            // Any exception from string.Format, for example when a placeholder indexes past the
            // arguments, is logged, and the raw format is returned. SafeFormat("{0} of {1}", 5)
            // therefore returns "{0} of {1}" instead of throwing.
            try
            {
                return string.Format(format, args);
            }
            catch (Exception e)
            {
                Debug.LogError($"Format \"{format}\" has more arguments than provided!!!");
                Debug.LogException(e);
                return format;
            }
        }

        public static string GetMapObjectTypeText(MapObjectintTypes type)
        {
            return Localize(LocalizationKeyConstants.GetMapObjectTypeKey(type));
        }

        public static string GetBuildingText(Id<IMapObjectType> type)
        {
            return Localize(LocalizationKeyConstants.GetBuildingKey(type));
        }

        public static string GetProductText(Id<Product> productType)
        {
            return Localize(LocalizationKeyConstants.GetProductKey(productType));
        }

        public static string GetSectorTypeText(Id<IBusinessSector> sectorId)
        {
            return Localize(LocalizationKeyConstants.GetSectorTypeKey(sectorId));
        }

        public static string GetQuestText(Id<IQuest> questId)
        {
            return Localize(LocalizationKeyConstants.GetQuestKey(questId));
        }

        private static string Localize(string key)
        {
            return LocalizationMLS.Instance.GetText(key);
        }
    }
}
