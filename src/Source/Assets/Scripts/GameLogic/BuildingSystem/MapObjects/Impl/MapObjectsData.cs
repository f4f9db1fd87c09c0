using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Impl
{
    [Serializable]
    public class MapObjectsData : IMapObjectsData
    {
        public List<IMapObject> MapObjects { get; set; }

        private Dictionary<Id<IBusinessSector>, List<IMapObject>> _sectorDependsObjects = new Dictionary<Id<IBusinessSector>, List<IMapObject>>();

        public MapObjectsData()
        {
            MapObjects = new List<IMapObject>();
        }

        public bool IsPresentBuildingIdAndLevel(Id<IMapObjectType> buildingId, int levelId)
        {
            var result = MapObjects.Find(e => e.Level == levelId && e.ObjectTypeID == buildingId);
            return result != null;
        }

        public IMapObject GetByBuildingIdAndLevel(Id<IMapObjectType> buildingId, int levelId)
        {
            var resultData = MapObjects.Find(e => e.Level == levelId && e.ObjectTypeID == buildingId);
            if (resultData == null)
                throw new Exception("Attempt to get unregistered item was detected! buildingId=" + buildingId + " levelId=" + levelId);
            return resultData;
        }

        public IMapObject GetByBuildingType(MapObjectintTypes buildingType)
        {
            var resultData = MapObjects.Find(e => e.MapObjectType == buildingType);
            if (resultData == null)
                throw new Exception("Attempt to get unregistered item was detected! buildingType=" + buildingType);
            return resultData;
        }

        public bool IsAvailableForBuildingIdAndLevel(Id<IMapObjectType> buildingId, int levelId)
        {
            var resultData = MapObjects.Find(e => e.Level == levelId && e.ObjectTypeID == buildingId);
            if (resultData == null)
                return false;
            return true;
        }

        public List<IMapObject> GetAllMapObjectsForSector(Id<IBusinessSector> sectorId)
        {
            return _sectorDependsObjects.ContainsKey(sectorId) ? _sectorDependsObjects[sectorId] : null;
        }

        [JsonIgnore]
        public string DataHash { get; set; }

        [NonSerialized]
        [JsonIgnore]
        private Action<IGameBalanceData> _gameBalanceUpdateCallback;

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            _gameBalanceUpdateCallback = callback;
            serverCommunicator.LoadMapObjects(this, OnMapObjectsUpdateFromServer);
        }

        private void OnMapObjectsUpdateFromServer(IMapObjectsData data)
        {
            _sectorDependsObjects.Clear();
            foreach (var mapObject in data.MapObjects)
            {
                foreach (var sectorId in mapObject.SectorIds)
                {
                    if (_sectorDependsObjects.ContainsKey(sectorId))
                    {
                        _sectorDependsObjects[sectorId].Add(mapObject);
                    }
                    else
                    {
                        _sectorDependsObjects.Add(sectorId, new List<IMapObject> {mapObject});
                    }
                }
            }


            if (_gameBalanceUpdateCallback != null)
                _gameBalanceUpdateCallback.Invoke(this);
        }
    }
}
