/*
 * Specializes a map building as the city hall, adding a tax accumulation limit and a dwelling
 * limit read from JSON. The limits travel through InitFromPrototype and CopyMembersTo like the
 * base fields, and the type is fixed to CityHall. The hall raises a coin attention flag whenever
 * the city's taxes are ready to collect.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.Scripts.Engine.UI.Views.AttentionData;

using AllaVex.GameLogic.Utilities;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
	public class MCityHall : MapBuilding, ICityHall
	{
        /// <summary>
        /// Coins the pool can hold: the growth time in days times the daily tax income, rounded.
        /// 43200 seconds at 100 coins per day gives 50.
        /// </summary>
        public int MaxCoinsPool
        {get{ return Mathf.RoundToInt((TaxesMaxGrowingTimeInSeconds / 60f / 60f / 24f) * jPlayerProfile.UserCity.CityTaxes.CoinsPerDay);}}
        
        [JsonProperty("max_taxes")]
        public int TaxesMaxGrowingTimeInSeconds { get; set; }

        [JsonProperty("limit_dwelling")]
        public int LimitDwelling { get; set; }

        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.CityHall; }
            // The setter ignores assignments, so JSON loading or CopyMembersTo cannot change the
            // type.
            set { /* do nothing */ }
        }

        public override object Clone()
        {
            ICityHall result = Binder.GetInstance<ICityHall>();
            CopyMembersTo(result);
            return result;
        }

        public override void InitFromPrototype(IMapObject prototype)
        {
            base.InitFromPrototype(prototype);
            var CastedPrototype = prototype as ICityHall;
            // Prototypes that are not city halls leave both limits unchanged.
            if (CastedPrototype != null)
            {
                TaxesMaxGrowingTimeInSeconds = CastedPrototype.TaxesMaxGrowingTimeInSeconds;
                LimitDwelling = CastedPrototype.LimitDwelling;
            }
        }

        protected override void CopyMembersTo(IMapObject result)
        {
            base.CopyMembersTo(result);
            // The result must be an MCityHall, as the cast throws otherwise.
            MCityHall destination = (MCityHall) result;
            destination.TaxesMaxGrowingTimeInSeconds = TaxesMaxGrowingTimeInSeconds;
            destination.LimitDwelling = LimitDwelling;
        }

        protected override void AddTroubles(AttentionData data)
        {
            base.AddTroubles(data);

            if (jPlayerProfile.UserCity.CityTaxes.IsReadyToCollect)
            {
                // Adds the coin flag on top of whatever the base added, without clearing other
                // flags.
                FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.Coin);
            }
        }
	}

}
