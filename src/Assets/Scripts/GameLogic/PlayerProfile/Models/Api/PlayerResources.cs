/*
 * Keeps the player's currencies, crystals and warehouse products in memory and raises a signal
 * after changes. Amounts sit in private fields, changed through methods that dispatch: soft and
 * hard currency by their own signals (hard spending also by a consumed signal), nano gems through
 * the NanoGems setter, and products by one products-changed signal per call. InitPlayerResources
 * sets everything and dispatches all four signals, while InitProducts sets the warehouse capacity.
 * BuyItem checks the whole price with IsEnoughtForBuy before taking any part of it. Crystals
 * change without a signal.
 */
namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    using System.Collections.Generic;
    using System.Linq;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.Common.Controllers.Signals;
    using AllaVex.GameLogic.Crystals.Api;
    using AllaVex.GameLogic.Crystals.Impl;
    using Id = Assets.LanraRa.Utilities.Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>;

    /// <summary>
    /// The player's wealth as the client keeps it: coins (soft), premium coins (hard), nano gems, the laboratory's
    /// crystals and the products in the warehouse (whose capacity the warehouse building sets). PlayerProfile.Init fills
    /// it from the profile the server sent; the game changes it as the server is told of purchases and gains, and each
    /// change is announced (SignalOn…StateChanged) to the HUD, the quests' conditions and the panels.
    /// </summary>
    public class PlayerResources : IPlayerResources
    {
        /// <summary>
        /// Holds only positive counts: SetProducts skips entries of 0 or less, and ChangeProduct
        /// removes a product whose count drops to 0 or below, so a missing key means none held.
        /// </summary>
        private readonly Dictionary<Id, int> _products = new Dictionary<Id, int>();
        /// <summary>
        /// Written directly only by InitPlayerResources and the Buy and Add methods, each of which
        /// dispatches after writing.
        /// </summary>
        private int _softCurrency;
        private int _hardCurrency;
        private int _nanoGems;

        [Inject] public SignalOnSoftCurrencyStateChanged jSignalOnSoftCurrencyStateChanged { get; set; }
        [Inject] public SignalOnHardCurrencyStateChanged jSignalOnHardCurrencyStateChanged { get; set; }
        [Inject] public SignalOnHardCurrencyConsumed jSignalOnHardCurrencyConsumed { get; set; }
        [Inject] public SignalOnNanoGemsStateChanged jSignalOnNanoGemsStateChanged { get; set; }
        [Inject] public SignalOnProductsStateChanged jSignalOnProductsStateChanged { get; set; }
        [Inject] public SignalWarehouseCapacityChanged jSignalWarehouseCapacityChanged { get; set; }

        public PlayerResources()
        {
            // Starts non-null, so crystal lookups and AddCrystals work before InitPlayerResources.
            Crystals = new List<ICrystallPackData>();
        }

        public int SoftCurrency => _softCurrency;

        public int HardCurrency => _hardCurrency;

        public int NanoGems
        {
            get { return _nanoGems; }
            set
            {
                // Dispatches on every set, even when the value is unchanged.
                _nanoGems = value;
                jSignalOnNanoGemsStateChanged.Dispatch(_nanoGems);
            }
        }

        public List<ICrystallPackData> Crystals { get; set; }

        public int WarehouseCapacity { get; private set; }

        /// <summary>The number of products in the warehouse (all kinds together).</summary>
        public int ProductsCount => _products.Values.Sum();

        /// <summary>
        /// Capacity is 0 until InitProducts, so this is true even for an empty warehouse; e.g. 40
        /// products with capacity 50 give false, and 50 give true.
        /// </summary>
        public bool IsWarehouseFull => ProductsCount >= WarehouseCapacity;

        public void InitPlayerResources(int soft, int hard, int gems, Dictionary<Id, int> products, List<ICrystallPackData> crystals)
        {
            _softCurrency = soft;
            _hardCurrency = hard;
            _nanoGems = gems;
            Crystals = crystals ?? new List<ICrystallPackData>();
            // The signals below are sent only after every field is set, so each listener sees the
            // complete new state.
            SetProducts(products);

            jSignalOnSoftCurrencyStateChanged.Dispatch(_softCurrency);
            jSignalOnHardCurrencyStateChanged.Dispatch(_hardCurrency);
            jSignalOnNanoGemsStateChanged.Dispatch(_nanoGems);
            jSignalOnProductsStateChanged.Dispatch(_products);
        }

        /// <summary>The warehouse's capacity (the warehouse building's level), and the products when given.</summary>
        public void InitProducts(Dictionary<Id, int> products, int capacity)
        {
            // Null products leaves the current products and sends no products signal, while the
            // capacity is always set and signalled.
            if (products != null)
            {
                SetProducts(products);
                jSignalOnProductsStateChanged.Dispatch(_products);
            }

            WarehouseCapacity = capacity;
            jSignalWarehouseCapacityChanged.Dispatch();
        }

        private void SetProducts(Dictionary<Id, int> products)
        {
            // Cleared first, so the given products replace the old ones rather than merge with
            // them.
            _products.Clear();
            if (products == null)
            {
                return;
            }

            foreach (var product in products)
            {
                if (product.Value > 0)
                {
                    _products[product.Key] = product.Value;
                }
            }
        }

        public int GetProductCount(Id productId)
        {
            int count;
            // A null id gives 0 instead of reaching TryGetValue.
            return productId != null && _products.TryGetValue(productId, out count) ? count : 0;
        }

        public KeyValuePair<Id, int> GetProductByIndex(int productId)
        {
            // Takes a position, not a product id. ElementAt walks the dictionary to that index in
            // its enumeration order, and an index outside 0 to GetProductsTypesCount() - 1 throws.
            return _products.ElementAt(productId);
        }

        public int GetProductsTypesCount()
        {
            return _products.Count;
        }

        public bool IsCanPlaceToWarehouse(int count)
        {
            // E.g. 45 held, capacity 50: adding 5 fits and adding 10 does not.
            return ProductsCount + count <= WarehouseCapacity;
        }

        public bool BuyItem(Price itemPrice)
        {
            if (itemPrice == null)
            {
                // A null price costs nothing and counts as bought.
                return true;
            }

            // All parts are checked before any is taken, so a price is either paid in full or not
            // at all.
            if (!IsEnoughtForBuy(itemPrice))
            {
                return false;
            }

            // The SoftPrice > 0 guard means a zero part dispatches no signal.
            if (itemPrice.IsNeedSoft && itemPrice.SoftPrice > 0)
            {
                BuySoftCurrency(itemPrice.SoftPrice);
            }

            if (itemPrice.IsNeedHard && itemPrice.HardPrice > 0)
            {
                BuyHardCurrency(itemPrice.HardPrice);
            }

            if (itemPrice.IsNeedProducts && itemPrice.ProductsPrice != null)
            {
                RemoveProducts(itemPrice.ProductsPrice);
            }

            return true;
        }

        public bool BuyHardCurrency(int hardCount)
        {
            // Refuses to go below zero and sends no signal on refusal.
            if (hardCount > _hardCurrency)
            {
                return false;
            }

            _hardCurrency -= hardCount;
            jSignalOnHardCurrencyStateChanged.Dispatch(_hardCurrency);
            // The consumed signal carries the amount spent and follows the new balance.
            jSignalOnHardCurrencyConsumed.Dispatch(hardCount);
            return true;
        }

        public bool BuySoftCurrency(int softCount)
        {
            if (softCount > _softCurrency)
            {
                return false;
            }

            _softCurrency -= softCount;
            jSignalOnSoftCurrencyStateChanged.Dispatch(_softCurrency);
            return true;
        }

        public bool BuyNanoGems(int gemsCount)
        {
            if (gemsCount > _nanoGems)
            {
                return false;
            }

            // Goes through the setter, so the nano gems signal fires.
            NanoGems = _nanoGems - gemsCount;
            return true;
        }

        public void AddSoftCurrency(int softCount)
        {
            _softCurrency += softCount;
            jSignalOnSoftCurrencyStateChanged.Dispatch(_softCurrency);
        }

        public void AddHardCurrency(int hardCount)
        {
            _hardCurrency += hardCount;
            jSignalOnHardCurrencyStateChanged.Dispatch(_hardCurrency);
        }

        public void AddNanoGems(int gemsCount)
        {
            NanoGems = _nanoGems + gemsCount;
        }

        /// <summary>Gives back what a price takes (e.g. a cancelled purchase).</summary>
        public void AddResources(Price resorces)
        {
            if (resorces == null)
            {
                return;
            }

            // Uses the same conditions as BuyItem, so a refund returns the same parts a purchase
            // took.
            if (resorces.IsNeedSoft && resorces.SoftPrice > 0)
            {
                AddSoftCurrency(resorces.SoftPrice);
            }

            if (resorces.IsNeedHard && resorces.HardPrice > 0)
            {
                AddHardCurrency(resorces.HardPrice);
            }

            if (resorces.IsNeedProducts && resorces.ProductsPrice != null)
            {
                AddProducts(resorces.ProductsPrice);
            }
        }

        public bool IsEnoughtForBuy(Price itemPrice)
        {
            if (itemPrice == null)
            {
                return true;
            }

            // E.g. IsNeedSoft with SoftPrice 300 and 250 coins gives false; with IsNeedSoft false,
            // SoftPrice is ignored.
            if (itemPrice.IsNeedSoft && itemPrice.SoftPrice > _softCurrency)
            {
                return false;
            }

            if (itemPrice.IsNeedHard && itemPrice.HardPrice > _hardCurrency)
            {
                return false;
            }

            return !itemPrice.IsNeedProducts || itemPrice.ProductsPrice == null || CheckProductsEnought(itemPrice.ProductsPrice);
        }

        public bool IsEnoughtForBuyOnlyGold(Price itemPrice)
        {
            // Looks only at the soft part; hard currency and products are not checked.
            return itemPrice == null || !itemPrice.IsNeedSoft || itemPrice.SoftPrice <= _softCurrency;
        }

        public bool HasEnoughProductsForUpgrade(List<IProductForUpgrade> products)
        {
            // A loaded entry counts as met whatever the stock; a null list gives true.
            return products == null || products.All(p => p.IsLoaded || HasEnoughProduct(p.ProductID, p.ProductsCount));
        }

        public bool HasEnoughProduct(Id id, int amount)
        {
            return GetProductCount(id) >= amount;
        }

        public bool CheckProductsEnought(Dictionary<Id, int> products)
        {
            return products == null || products.All(p => HasEnoughProduct(p.Key, p.Value));
        }

        public void RemoveProducts(Dictionary<Id, int> products)
        {
            if (products == null)
            {
                return;
            }

            foreach (var product in products)
            {
                // Not checked here: removing more than is held drops the entry, e.g. 3 held and 5
                // removed leaves none rather than -2.
                ChangeProduct(product.Key, -product.Value);
            }

            // One signal per call, sent after all products have changed.
            jSignalOnProductsStateChanged.Dispatch(_products);
        }

        public void RemoveProduct(Id productId, int amount)
        {
            ChangeProduct(productId, -amount);
            jSignalOnProductsStateChanged.Dispatch(_products);
        }

        public void AddProducts(Dictionary<Id, int> products)
        {
            if (products == null)
            {
                return;
            }

            foreach (var product in products)
            {
                ChangeProduct(product.Key, product.Value);
            }

            jSignalOnProductsStateChanged.Dispatch(_products);
        }

        public void AddProduct(Id productId, int amount)
        {
            ChangeProduct(productId, amount);
            jSignalOnProductsStateChanged.Dispatch(_products);
        }

        private void ChangeProduct(Id productId, int delta)
        {
            // E.g. 4 held plus a delta of -4 gives 0 and removes the key; a delta of 2 on a
            // missing product stores 2.
            var count = GetProductCount(productId) + delta;
            if (count > 0)
            {
                _products[productId] = count;
            }
            else
            {
                _products.Remove(productId);
            }
        }

        public void AddCrystals(ICrystallPackData userCrystalsData)
        {
            if (userCrystalsData == null)
            {
                return;
            }

            // Packs merge by color, so at most one pack per color is added here.
            var pack = GetCristallPackByType(userCrystalsData.type);
            if (pack != null)
            {
                pack.count += userCrystalsData.count;
            }
            else
            {
                // The given object itself is stored, so later AddCrystals calls for that color
                // change its count.
                Crystals.Add(userCrystalsData);
            }
        }

        public ICrystallPackData GetCristallPackByType(ECrystallColor type)
        {
            // Returns the first pack of that color, or null when there is none.
            return Crystals.FirstOrDefault(c => c.type == type);
        }

        public int GetCrystalCount(ECrystallColor type)
        {
            var pack = GetCristallPackByType(type);
            // Gives 0 when no pack of that color exists.
            return pack != null ? pack.count : 0;
        }
    }
}
