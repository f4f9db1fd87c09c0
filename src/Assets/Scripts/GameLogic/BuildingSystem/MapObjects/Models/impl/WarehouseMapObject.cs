/*
 * Warehouse building whose capacity comes from its prototype and whose current fill is read live
 * from the player's product count. Initializing it also sets up the player's product storage with
 * that capacity.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using strange.framework.api;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class WarehouseMapObject : MapBuilding, IWarehouseMapObject
    {
        public WarehouseMapObject()
        {
        }

        [JsonProperty("max_capacity")]
        public int MaxCapathity { get; private set; }

        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.Warehouse; }
        }

        public int CurrentCapathity
        {
            get
            {
                return jPlayerProfile.PlayerResources.ProductsCount;
            }
        }

        /// <summary>
        /// In friend mode nothing runs, not even the base init, so neither the base fields nor the
        /// player's product storage are touched. The prototype must be a WarehouseMapObject or the
        /// cast throws.
        /// </summary>
        public override void InitFromPrototype(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject prototype)
        {
            if (GameManager.IsFriendMode) return;

            base.InitFromPrototype(prototype);
            var building = (WarehouseMapObject)prototype;
            MaxCapathity = building.MaxCapathity;
            jPlayerProfile.PlayerResources.InitProducts(null, MaxCapathity);
        }

        public override object Clone()
        {
            var result = Binder.GetInstance<IWarehouseMapObject>();
            CopyMembersTo(result);
            return result;
        }

        protected override void CopyMembersTo(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject result)
        {
            base.CopyMembersTo(result);

            // Casts to the concrete class so the private setter can be used; Binder must resolve
            // IWarehouseMapObject to this type or the cast throws.
            var building = (WarehouseMapObject)result;
            building.MaxCapathity = MaxCapathity;
        }
    }
}
