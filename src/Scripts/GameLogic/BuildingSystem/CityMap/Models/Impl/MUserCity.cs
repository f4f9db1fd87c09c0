/*
 * Holds the player's city model: name, id, statistics, taxes and happiness mapped from JSON, plus
 * the injected population, the energy data and a list of maps that is excluded from JSON. The
 * constructor creates the maps list, energy, statistics and taxes, so they exist before anything
 * fills them. The lookup helpers walk CityMaps in list order and, inside each map, its objects in
 * list order. They return the first match or null, or collect every match.
 */
using System.Linq;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine.Assertions;


namespace  AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl
{
    /// <summary>
    /// –ö–ª–∞—Å—Å, —Å–æ–¥–µ—Ä–∂–∞—â–∏–π –ø–æ–ª–Ω–æ–µ –æ–ø–∏—Å–∞–Ω–∏–µ –≥–æ—Ä–æ–¥–∞ –ß–ï–õ–û–í–ï–ö–êŸ§
    /// </summary>
    public class MUserCity : IUserCity
    {
        public MUserCity()
        {
            // These defaults keep the members non-null until deserialization or setup assigns
            // them; CityPopulation is not created here but comes from injection.
            CityMaps = new List<ICityMap>();
            CityEnergy= new MEnergyData();
            CityStatistics = new CityStatistics();
            CityTaxes = new CityTaxes();
        }

        /// <summary>
        /// –ù–∞–∏–º–µ–Ω–æ–≤–∞–Ω–∏–µ –≥–æ—Ä–æ–¥–∞
        /// </summary>
        [JsonProperty("name")]
        public string CityName { get; set; }

        /// <summary>
        /// –ó–∞—Å–µ–ª–µ–Ω–Ω–æ—Å—Ç—å –≥–æ—Ä–æ–¥–∞ (–Ω–∞—Å–µ–ª–µ–Ω–Ω–æ–µ –ø–æ–º–µ—â–µ–Ω–∏–µ –∫–∞ –∫–æ—Ç–æ—Ä–æ–µ –ø—Ä–∏—Ö–æ–¥–∏—Ç—Å—è 1 —á–µ–ª)
        /// </summary>

        [Inject]
        public ICityPopulation CityPopulation {

            get;
            set;
        }

        /// <summary>
        /// –£—Ä–æ–≤–µ–Ω—å —ç–Ω–µ—Ä–≥–∏–∏ –≥–æ—Ä–æ–¥–∞
        /// </summary>
        public IEnergyData CityEnergy { get; set; }

        public IGlobalCityMap GlobalCityMap { get; set; }




        /// <summary>
        /// –ê–π–¥–∏—à–Ω–∏–∫ 
        /// </summary>
        [JsonProperty("id")]
        public Id<IUserCity> Id { get; set; }

        /// <summary>
        /// –ö–æ–ª–ª–µ–∫—Ü–∏—è –≤—Å–µ—Ö –∫–∞—Ä—Ç, –∫–æ—Ç–æ—Ä—ã–µ –µ—Å—Ç—å –≤ –≥–æ—Ä–æ–¥–µ
        /// </summary>
        [JsonIgnore]
        public List<ICityMap> CityMaps { get; set; }

        [JsonProperty("stat")]        
        public CityStatistics CityStatistics { get; set; }

        [JsonProperty("taxes")]
        public CityTaxes CityTaxes { get; set; }
        
        [JsonProperty("happiness")]
        public int Happiness { get; set; }

        public ICityMap GetBusinessSectorById(Id<IBusinessSector> id)
        {
            // This is the only lookup that tolerates a null CityMaps; it returns null then, just
            // as it does when no map has that sector id.
            return CityMaps?.FirstOrDefault(city => city.BusinessSectorId == id);
        }

        /// <summary>
        /// –í–æ–∑–≤—Ä–∞—â–∞–µ—Ç –∫–æ–ª–∏—á–µ—Å—Ç–≤–æ –∑–¥–∞–Ω–∏–π –¥–∞–Ω–Ω–æ–≥–æ —Ç–∏–ø–∞, –ø–æ—Å—Ç—Ä–æ–µ–Ω–Ω—ã—Ö –≤ –¥–∞–Ω–Ω–æ–º –≥–æ—Ä–æ–¥–µ
        /// </summary>
        public int GetMapObjectsCountInCity(Id<IMapObjectType> objectType)
        {
            // Counts matches across every map; for example, two maps holding 3 and 1 objects of
            // the type give 4.
            int result = 0;

            foreach (ICityMap map in CityMaps)
            {
                foreach (IMapObject mapObject in map.MapObjects)
                {
                     if (mapObject.ObjectTypeID == objectType)
                   {
                        result++;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// –ü—Ä–µ–¥–Ω–∞–∑–Ω–∞—á–µ–Ω –¥–ª—è —ç–Ω–µ—Ä–≥–æ—Å–∏—Å—Ç–µ–º—ã, –ø–æ—Ç–æ–º—É –º–µ—Ç–æ–¥ –¥–æ–ª–∂–µ–Ω —É–¥–∞–ª–∏—Ç—å—ÅŸ!
        /// </summary>
        /// <param name="mapObjectID"> ID –∑–¥–∞–Ω–∏—è </param>
        public IMapObject GetMapObjectInCityByID(Id<IMapObject> mapObjectID)
        {
            // Returns the first object with that map id from the first map that has one, or null
            // if no map does.
            for (int i = 0, iMax = CityMaps.Count; i < iMax; i++)
            {
                ICityMap map = CityMaps[i];
                IMapObject o = map.MapObjects.Find(o1 => o1.MapID == mapObjectID);
                if (o != null) return o;

            }

            return null;
        }

        /// <summary>
        /// Matches by the MapObjectintTypes category, whereas the overload below matches by object
        /// type id.
        /// </summary>
        public IMapObject GetMapObjectInCityByType(MapObjectintTypes mapObjectType)
        {
            for (int i = 0, iMax = CityMaps.Count; i < iMax; i++)
            {
                ICityMap map = CityMaps[i];
                IMapObject o = map.MapObjects.Find(o1 => o1.MapObjectType == mapObjectType);
                if (o != null) return o;
            }

            return null;
        }

        /// <summary>
        /// Uses the same first-match search as the category overload, but compares ObjectTypeID
        /// instead.
        /// </summary>
        public IMapObject GetMapObjectInCityByType(Id<IMapObjectType> objectTypeID)
        {
            foreach (ICityMap map in CityMaps)
            {
                IMapObject o = map.MapObjects.Find(mapObject => mapObject.ObjectTypeID == objectTypeID);
                if (o != null) return o;
            }

            return null;
        }

        /// <summary>
        /// Unlike the single-object lookups, this gathers every match from all maps in map order,
        /// and returns an empty list rather than null when nothing matches.
        /// </summary>
        public List<IMapObject> GetMapObjectsInCityByType(MapObjectintTypes mapObjectType)
        {
            List<IMapObject> objects = new List<IMapObject>();
            for (int i = 0, iMax = CityMaps.Count; i < iMax; i++)
            {
                ICityMap map = CityMaps[i];
                objects.AddRange(map.MapObjects.FindAll(o1 => o1.MapObjectType == mapObjectType));
            }
            return objects;
        }

        public IMapObject GetMapObjectInCityByType(MapObjectintTypes mapObjectType, Id<global::AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> businessSectorID)
        {
            for (int i = 0, iMax = CityMaps.Count; i < iMax; i++)
            {
                ICityMap map = CityMaps[i];

                // Maps of other sectors are skipped, so a matching object there is never returned;
                // if several maps share the sector, the first one with a match wins.
                if (map.BusinessSectorId != businessSectorID)
                {
                    continue;
                }

                IMapObject o = map.MapObjects.Find(o1 => o1.MapObjectType == mapObjectType);
                if (o != null)
                {
                    return o;
                }
            }

            return null;
        }

    }
}
