/*
 * Plain JSON model for a product category: its typed id and its name, mapped from the id and name
 * fields.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api;
using Newtonsoft.Json;

namespace Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.impl
{
    public class ProductCategory : IProductCategory
    {
        public ProductCategory()
        {
        }

        [JsonProperty("id")]
        public Id<IProductCategory> ProductCategoryId
        {
            get;
            set;
        }

        [JsonProperty("name")]
        public string ProductCategoryName
        {
            get;
            set;
        }
    }
}
