namespace AllaVex.GameLogic.SocialNetwork
{
    using Assets.LanraRa.Utilities;
    using BuildingSystem.Products.Models.Api;

    /// <summary>
    /// Подарок от друга: какой продукт и сколько получит игрок, когда заберёт подарок.
    /// </summary>
    public class Gift
    {
        public Gift(Id<Product> productId, int count)
        {
            ProductId = productId;
            Count = count;
        }

        public Id<Product> ProductId { get; private set; }

        public int Count { get; private set; }
    }
}
