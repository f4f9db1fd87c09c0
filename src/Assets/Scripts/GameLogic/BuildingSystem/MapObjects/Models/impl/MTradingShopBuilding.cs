/*
 * Trading-shop map building whose type is fixed to TradingShop; the empty setter ignores assigned
 * values.
 */
using Newtonsoft.Json;
using strange.framework.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MTradingShopBuilding : MapBuilding, ITradingShopBuilding
    {
        public MTradingShopBuilding()
        {
        }


        override public MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.TradingShop; }
            set { }
        }

        /// <summary>
        /// Clones by resolving a fresh ITradingShopBuilding and copying the base members into it.
        /// </summary>
        public override object Clone()
        {
            var result = Binder.GetInstance<ITradingShopBuilding>();
            CopyMembersTo(result);
            return result;
        }
    }
}
