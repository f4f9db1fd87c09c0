/*
 * Supplies business sector lookups and links each sector to the building type that unlocks it. The
 * constructor seeds three sectors (Town, HeavyIndustry, Farm) and unlock building ids for Farm and
 * HeavyIndustry, keyed by sector name. Lookups go from sector id to name to building id, or the
 * reverse. LoadData stores the callback and invokes it at once with these defaults.
 * OnUpdateBusinessSectorsFromServer rebuilds the unlock map from the JSON "unlock_sectors" object
 * and reports back through the stored callback.
 */
namespace AllaVex.GameLogic.City.Models.Impl
{
  #region

  using System;
  using System.Collections.Generic;
  using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
  using Assets.LanraRa.Utilities;
  using Assets.LanraRa.Utilities.DataManager.Models.api;
  using BuildingSystem.City.Models.Impl;
  using JetBrains.Annotations;
  using Newtonsoft.Json;
  using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
  using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
  using AllaVex.GameLogic.City.Models.Api;
  using AllaVex.GameLogic.ServerCommunication.Models.Api;
  using AllaVex.GameLogic.StartApplicationSequence.Models.api;

  #endregion

  [Serializable]
  public class BusinessSectorsData : IBusinessSectorsData
  {
    [JsonProperty("business_sectors")] public List<IBusinessSector> BusinessSectors { get; set; }

    [JsonProperty("unlock_sectors")]
    private UnlockBuildingsIds _unlockBuildingsIdsJson { get; set; }

    [JsonIgnore]
    public String DataHash { get; set; }

    [NonSerialized]
    [JsonIgnore]
    private Action<IGameBalanceData> _gameBalanceUpdateCallback;

    public BusinessSectorsData()
    {
      BusinessSectors = new List<IBusinessSector>
      {
        new BusinessSector
        {
          BusinessSectorType = new Id<IBusinessSector>((int)BusinessSectorsTypes.Town),
          BusinessSectorName = "Town",
        },
        new BusinessSector
        {
          BusinessSectorType = new Id<IBusinessSector>((int)BusinessSectorsTypes.HeavyIndustry),
          BusinessSectorName = "HeavyIndustry",
        },
        new BusinessSector
        {
          BusinessSectorType = new Id<IBusinessSector>((int)BusinessSectorsTypes.Farm),
          BusinessSectorName = "Farm",
        },
      };

      // The field initializer below runs before this constructor body, so the dictionary already
      // exists here; Town gets no entry, so GetUnlockBuildingType returns null for it.
      _unlockBuildingsIds.Add("Farm", new Id<IMapObjectType>(108));
      _unlockBuildingsIds.Add("HeavyIndustry", new Id<IMapObjectType>(81));
    }

    private Dictionary<string, Id<IMapObjectType>> _unlockBuildingsIds = new Dictionary<string, Id<IMapObjectType>>();

    public IBusinessSector GetBusinessSector(Id<IBusinessSector> sectorId)
    {
      return BusinessSectors.Find(curr => curr.BusinessSectorType == sectorId);
    }

    public IBusinessSector GetBusinessSector(String sectorName)
    {
      // The name match ignores case, so "farm" finds the Farm sector, while the unlock map keys
      // must match exactly.
      return BusinessSectors.Find(curr => string.Equals(curr.BusinessSectorName, sectorName, StringComparison.InvariantCultureIgnoreCase));
    }

    public Id<IMapObjectType> GetUnlockBuildingType(Id<IBusinessSector> sectorId)
    {
      var sector = GetBusinessSector(sectorId);
      Id<IMapObjectType> unlockBuildingId;
      // Example: the HeavyIndustry sector id resolves to the name "HeavyIndustry", which maps to
      // building id 81; an unknown sector gives null.
      return sector != null && _unlockBuildingsIds.TryGetValue(sector.BusinessSectorName, out unlockBuildingId) ? unlockBuildingId : null;
    }

    public Id<IBusinessSector> GetSectorIdUnlocedByBuilding(Id<IMapObjectType> mapObjectId)
    {
      foreach (var unlockId in _unlockBuildingsIds)
      {
        // Both sides are compared as Id<IMapObjectType>, and the argument is first rebuilt from
        // its Value through a long cast.
        if ((Id<IMapObjectType>)unlockId.Value == (Id<IMapObjectType>)(long)mapObjectId.Value)
          return GetBusinessSector(unlockId.Key).BusinessSectorType;
      }

      return null;
    }

    class UnlockBuildingsIds
    {
      public Id<IMapObjectType> farm;
      public Id<IMapObjectType> industrial;
    }

    public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
    {
      // Kept so that OnUpdateBusinessSectorsFromServer can report later updates.
      _gameBalanceUpdateCallback = callback;
      callback(this);
    }

    private void OnUpdateBusinessSectorsFromServer(IBusinessSectorsData data)
    {
      // Clearing first keeps Add from throwing on the Farm and HeavyIndustry keys that are already
      // present.
      _unlockBuildingsIds.Clear();
      _unlockBuildingsIds.Add("Farm", _unlockBuildingsIdsJson.farm);
      _unlockBuildingsIds.Add("HeavyIndustry", _unlockBuildingsIdsJson.industrial);

      if (_gameBalanceUpdateCallback != null)
      {
        _gameBalanceUpdateCallback(this);
      }
    }
  }
}
