using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api
{
    /// <summary>
    /// Баланс продуктов (v1/game/product): все продукты игры и где их можно получить.
    /// </summary>
    public interface IProductsData : IGameBalanceData
    {
        List<Product> Products { get; set; }

        string DataHash { get; set; }

        Product GetProduct(Id<Product> productId);

        GoToType GetGoToTypeByProduct(Id<Product> productId);

        string GetProductNameById(Id<Product> id);
    }
}
