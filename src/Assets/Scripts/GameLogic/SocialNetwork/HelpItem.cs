namespace AllaVex.GameLogic.SocialNetwork
{
    using Assets.LanraRa.Utilities;
    using BuildingSystem.Products.Models.Api;

    /// <summary>
    /// Просьба друга о помощи: какой продукт и сколько ему нужно.
    /// </summary>
    public class HelpItem
    {
        public HelpItem(Id<Product> productId, int count)
        {
            ProductId = productId;
            Count = count;
        }

        public Id<Product> ProductId { get; private set; }

        public int Count { get; private set; }
    }
}
