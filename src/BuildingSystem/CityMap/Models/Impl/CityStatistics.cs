/*
 * Holds per-city counters read from JSON: products produced per product id, coins collected per
 * map object type, auction earnings, spending and lot counts, friend invites, unlocked sub-sectors
 * and research. The two totals sum the dictionary values on every read. CityRenamesCount has no
 * JSON key set, so it uses its property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using JetBrains.Annotations;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl
{
  public class CityStatistics
  {
    [CanBeNull]
    [JsonProperty("produced_products")]
    public Dictionary<Id<Product>, int> ProducedProducts { get; set; }

    [CanBeNull]
    [JsonProperty("collected_coins")]
    public Dictionary<Id<IMapObjectType>, int> CollectedCoinsData { get; set; }

    [JsonProperty("auction_earn_coins")]
    public Int32 AuctionEarnedCoins { get; set; }

    [JsonProperty("auction_buy_lots")]
    public Int32 AuctionPurchasedItemsCount { get; set; }

    [JsonProperty("auction_spend_coins")]
    public Int32 AuctionSpendCoins { get; set; }

    [JsonProperty("auction_sell_lots")]
    public Int32 AuctionSellItemsCount { get; set; }

    [JsonProperty("social_friends")]
    public Int32 SocialFriendsInvites { get; set; }

    [JsonProperty("unlock_sub_sectors")]
    public Int32 UnlockedSubSectors { get; set; }

    [JsonProperty("research")]
    public Int32 ResearchCount { get; set; }

    public Int32 CityRenamesCount { get; set; }

    public Int32 TotalProducedProducts
    {
      // Sums every product count, for example {A: 3, B: 4} gives 7; an empty dictionary gives 0.
      get { return ProducedProducts.Sum(p => p.Value); }
    }

    public Int32 TotalCollectCommercialBuilingCoins
    {
      get { return CollectedCoinsData.Sum(b => b.Value); }
    }

    public CityStatistics()
    {
      // Both dictionaries start empty, so the totals work before any data is loaded.
      ProducedProducts = new Dictionary<Id<Product>, int>();
      CollectedCoinsData = new Dictionary<Id<IMapObjectType>, int>();
    }
  }
}
