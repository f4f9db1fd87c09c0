// Stand-in for Prime31's IAP Combo plugin, namespace Prime31 (not served by any registry): only IAPProduct,
// the one type src/ names (its productId, title and currencyCode). src/ calls no Prime31 purchase API — buying goes through
// the game's own IIapManager — so nothing here can pay; a product carries no price.
namespace Prime31
{
    public class IAPProduct
    {
        public string productId;
        public string title;
        public string currencyCode;

        public override string ToString() => "<IAPProduct> ID: " + productId + ", title: " + title;
    }
}
