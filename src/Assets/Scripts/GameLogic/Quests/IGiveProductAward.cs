/*
 * Award action naming a product through the Id alias, plus an amount.
 */
namespace AllaVex.GameLogic.Quests
{
    using BuildingSystem.Products.Models.Api;
    using Id = Assets.LanraRa.Utilities.Id<BuildingSystem.Products.Models.Api.Product>;

    public interface IGiveProductAward : IAwardAction
    {
        Id Product { get; set; }
        int Amount { get; set; }
    }
}
