/*
 * Game balance data that carries the list of product categories, set and read as one list.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api
{
    /// <summary>
    /// Баланс категорий продуктов (v1/game/category).
    /// </summary>
    public interface IProductCategoryData : IGameBalanceData
    {
        List<IProductCategory> ProductCategories { get; set; }
    }
}
