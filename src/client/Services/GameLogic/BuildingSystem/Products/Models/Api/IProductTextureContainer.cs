/*
 * Declares a store of Unity sprites keyed by product id, with add and get operations.
 */
using Assets.LanraRa.Utilities;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.Products.Models.Api
{
    public interface IProductTextureContainer
    {
        Sprite GetProductSprite(Id<Product> product);

        void AddProductSprite(Id<Product> product, Sprite sprite);
    }
}
