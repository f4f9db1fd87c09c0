/*
 * Models a power station whose capacity arrives in JSON as max_count and whose load is the game
 * manager's count of finished dwelling houses. Free power therefore changes as houses finish,
 * without any call on the station. Cloning and prototype initialisation carry MaxCount on top of
 * what MapBuilding copies.
 */
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MPowerStationMapObject : MapBuilding, IPowerStationMapObject
    {
        #region fields&properties

        [JsonProperty("max_count")]
        public int MaxCount { get; private set; }

        /// <summary>
        /// Each finished dwelling house uses one unit.
        /// </summary>
        public int UsedPower
        {
            get { return jGameManager.FinishedDwellingHousesAmount; }
        }

        public int FreePower
        {
            // MaxCount 10 with 7 finished houses gives 3; with 12 houses it gives -2.
            get { return MaxCount - UsedPower; }
        }

        public bool HasFreePower
        {
            get { return FreePower > 0; }
        }

        #endregion fields&properties


        #region methods

        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.PowerStation; }
            // The type is fixed, so assignments are ignored.
            set { }
        }
        
        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            MPowerStationMapObject station = prototype as MPowerStationMapObject;
            if (station != null)
            {
                // Copied only when the prototype is itself a power station.
                MaxCount = station.MaxCount;
            }
        }

        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);
            MPowerStationMapObject resultStation = result as MPowerStationMapObject;
            if (resultStation != null)
            {
                resultStation.MaxCount = MaxCount;
            }
        }
       
        public override object Clone()
        {
            // Takes a fresh instance from the injection binder, then fills it through
            // CopyMembersTo.
            IPowerStationMapObject clone = Binder.GetInstance<IPowerStationMapObject>();
            CopyMembersTo(clone);
            return clone;
        }
        #endregion
    }
}
