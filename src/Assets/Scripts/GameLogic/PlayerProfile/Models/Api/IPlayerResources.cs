/*
 * Player resources contract: three currencies, crystal packs and a product warehouse with a
 * capacity, keyed by Id. Id is the local alias for the product identifier type. Buy and check
 * methods return bool, while Add and Remove methods return nothing.
 */
namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using AllaVex.GameLogic.Crystals.Api;
    using AllaVex.GameLogic.Crystals.Impl;
    using System.Collections.Generic;
    using Id = Assets.LanraRa.Utilities.Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>;

    public interface IPlayerResources
    {
        /// <summary>
        /// Sets currencies, products and crystals in one call, while InitProducts takes the product
        /// counts together with a warehouse capacity.
        /// </summary>
        void InitPlayerResources(int soft, int hard, int gems, Dictionary<Id, int> products, List<ICrystallPackData> crystals);
        void InitProducts(Dictionary<Id, int> products, int capacity);

        #region fields

        //общий капитал
        int SoftCurrency { get; }                               // Монеты

        //донат валюта
        int HardCurrency { get; }                               // Доллары

        /// <summary>
        /// Unlike SoftCurrency and HardCurrency, this currency also has a public setter on the
        /// interface.
        /// </summary>
        int NanoGems { get; set; }                              // Кристалы

        List<ICrystallPackData> Crystals { get; set; }

        int WarehouseCapacity { get; }

        #endregion

        #region methods

        int GetProductCount(Id productId);

        /// <summary>
        /// Returns an identifier paired with its count rather than the count alone;
        /// GetProductsTypesCount sits next to it.
        /// </summary>
        KeyValuePair<Id, int> GetProductByIndex(int productId);

        int GetProductsTypesCount();

        /// <summary>
        /// These two read-only properties are declared among the methods, not in the fields region.
        /// </summary>
        bool IsWarehouseFull { get; }
        int ProductsCount { get; }

        bool IsCanPlaceToWarehouse(int count);

        //покупка
        bool BuyItem(Price itemPrice);

        /// <summary>
        /// Each Buy method returns a bool; the matching Add methods below return nothing.
        /// </summary>
        bool BuyHardCurrency(int hardCount);

        bool BuySoftCurrency(int softCount);
        bool BuyNanoGems(int gemsCount);
        void AddSoftCurrency(int softCount);
        void AddHardCurrency(int hardCount);
        void AddNanoGems(int gemsCount);
        /// <summary>
        /// Takes a whole Price, the same type used by BuyItem and the IsEnought checks.
        /// </summary>
        void AddResources(Price resorces);

        bool IsEnoughtForBuy(Price itemPrice);
        bool IsEnoughtForBuyOnlyGold(Price itemPrice);
        bool HasEnoughProductsForUpgrade(List<IProductForUpgrade> products);
        bool HasEnoughProduct(Id id, int amount);
        bool CheckProductsEnought(Dictionary<Id, int> products);

        /// <summary>
        /// Removal and addition each come in a dictionary form keyed by Id and a single-product
        /// form taking an Id and an amount.
        /// </summary>
        void RemoveProducts(Dictionary<Id, int> products);
        void RemoveProduct(Id productId, int amount);
        void AddProducts(Dictionary<Id, int> products);
        void AddProduct(Id productId, int amount);

        /// <summary>
        /// Crystals are added as whole pack data and read back by ECrystallColor, either as the
        /// pack or as a count.
        /// </summary>
        void AddCrystals(ICrystallPackData userCrystalsData);
        ICrystallPackData GetCristallPackByType(ECrystallColor type);
        int GetCrystalCount(ECrystallColor type);
        #endregion

    }
}
