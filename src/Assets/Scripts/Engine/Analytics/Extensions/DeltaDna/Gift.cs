namespace DeltaDNA.Extensions
{
    // Подарок в событии deltaDNA ("gift"): имя и что в нём (продукты).
    public class Gift : Params
    {
        public Gift(string giftName, Product giftProducts)
        {
            AddParam("giftName", giftName);
            AddParam("giftProducts", giftProducts);
        }
    }
}
