/*
 * Trading-market map building whose type is fixed to TradingMarket; the empty setter ignores
 * assigned values.
 */
using Newtonsoft.Json;
using strange.framework.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MTradingMarketBuilding : MapBuilding, ITradingMarketBuilding
    {
        public MTradingMarketBuilding()
        {
        }

        
        override public MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.TradingMarket; }
            set {}
        }
		
        /// <summary>
        /// Clones by resolving a fresh ITradingMarketBuilding and copying the base members into it.
        /// </summary>
        public override object Clone()
        {
            var result = Binder.GetInstance<ITradingMarketBuilding>();
            CopyMembersTo(result);
            return result;
        }
    }
}
