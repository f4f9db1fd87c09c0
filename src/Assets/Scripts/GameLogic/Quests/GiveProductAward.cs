/*
 * Gives Amount units of Product to the player's resources. InitServerData reads the product id
 * from "value_1" and the amount from "value_2". AwardCount is the amount, while the award product
 * shows the product's name rather than the count; the description gets both.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Награда продуктами на склад: Amount штук продукта Product.
    /// </summary>
    public class GiveProductAward : AwardAction, IGiveProductAward
    {
        #region Api functions

        public override int AwardCount
        {
            get
            {
                return Amount;
            }
        }

        public override AwardProduct GetAwardProduct
        {
            get
            {
                // With no product the name is an empty string.
                string productName = Product == null ? string.Empty : LocalizationUtils.GetProductText(Product);
                return new AwardProduct(AwardType, productName);
            }
        }

        public Id<Product> Product { get; set; }

        public int Amount { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        public override void Execute()
        {
            base.Execute();
            // A missing product (value_1 absent or unparsable) or an amount of 0 or less gives
            // nothing.
            if (Product == null || Amount <= 0)
            {
                return;
            }

            jPlayerProfile.PlayerResources.AddProduct(Product, Amount);
        }

        public override void InitServerData()
        {
            // The base call runs first so that ServerParams is not null when read.
            base.InitServerData();
            int value;
            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
            {
                Product = new Id<Product>(value);
            }

            if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out value))
            {
                Amount = value;
            }
        }

        public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {
            string productName = Product == null ? string.Empty : LocalizationUtils.GetProductText(Product);
            // {0} takes the amount and {1} the product name.
            return LocalizationUtils.SafeFormat(baseDescription.Description, Amount, productName);
        }

        #endregion
    }
}
