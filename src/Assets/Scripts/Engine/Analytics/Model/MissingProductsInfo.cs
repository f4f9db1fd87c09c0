/*
 * Stores a purchase of missing products as it was when the constructor ran.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using System.Collections.Generic;
    using Assets.LanraRa.Utilities;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

    // Данные для аналитики: игрок докупил недостающие продукты (какие, сколько) за премиум валюту.
    public class MissingProductsInfo
    {
        public MissingProductsInfo(Dictionary<Id<Product>, int> productsList, int buyPrice)
        {
            // The dictionary is copied, so later edits to the caller's dictionary don't alter the
            // record, and a null argument throws from the Dictionary constructor.
            ProductsList = new Dictionary<Id<Product>, int>(productsList);
            BuyPrice = buyPrice;
        }

        public Dictionary<Id<Product>, int> ProductsList { get; private set; }

        public int BuyPrice { get; private set; }
    }
}
