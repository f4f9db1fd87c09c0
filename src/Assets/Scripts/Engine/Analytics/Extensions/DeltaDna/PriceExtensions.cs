namespace DeltaDNA.Extensions
{
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

    // Цена постройки/действия как "потраченное" в транзакции deltaDNA: монеты (NanoCoins), премиум валюта (NanoPremium)
    // и продукты (по id продукта) - то, что цена требует по своему типу.
    public static class PriceExtensions
    {
        public static Product ToProduct(this Price price)
        {
            var product = new Product();
            if (price == null)
            {
                return product;
            }

            if (price.IsNeedSoft && price.SoftPrice > 0)
            {
                product.AddVirtualCurrency("NanoCoins", "NanoCoins", price.SoftPrice);
            }

            if (price.IsNeedHard && price.HardPrice > 0)
            {
                product.AddVirtualCurrency("NanoPremium", "NanoPremium", price.HardPrice);
            }

            if (price.IsNeedProducts && price.ProductsPrice != null)
            {
                foreach (var pair in price.ProductsPrice)
                {
                    product.AddItem(pair.Key.Value.ToString(), "Product", pair.Value);
                }
            }

            return product;
        }
    }
}
