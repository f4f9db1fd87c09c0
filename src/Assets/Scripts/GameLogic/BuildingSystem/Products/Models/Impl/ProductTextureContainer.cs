/*
 * Caches sprites by product id so they can be fetched by id later.
 */
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.Products.Models.Impl
{
    public class ProductTextureContainer : IProductTextureContainer
    {
        private Dictionary<Id<Product>, Sprite> _productSprites = new Dictionary<Id<Product>, Sprite>();

        public ProductTextureContainer()
        {
            _productSprites = new Dictionary<Id<Product>, Sprite>();
        }

        /// <summary>
        /// Returns null for an id with no sprite instead of throwing.
        /// </summary>
        public Sprite GetProductSprite(Id<Product> product)
        {
            Sprite result = null;
            _productSprites.TryGetValue(product, out result);
            return result;
        }

        /// <summary>
        /// Each id can be added once; a second Add for the same id throws ArgumentException.
        /// </summary>
        public void AddProductSprite(Id<Product> product, Sprite sprite)
        {
            _productSprites.Add(product, sprite);
        }

    }
}
