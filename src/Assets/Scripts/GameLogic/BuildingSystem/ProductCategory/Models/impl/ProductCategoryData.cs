/*
 * Holds the product-category list, which starts empty, and refills it from the server through
 * LoadData.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;

namespace Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.impl
{
    public class ProductCategoryData : IProductCategoryData
    {
        public ProductCategoryData()
        {
            ProductCategories = new List<IProductCategory>();
        }

        [JsonProperty("product_categories")]
        public List<IProductCategory> ProductCategories
        {
            get;
            set;
        }

        public string DataHash { get; set; }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            // The server call receives this object; the completion delegate copies in the list
            // from the data it is given and then reports this instance through the optional
            // callback.
            serverCommunicator.LoadProductCategoryData(this, delegate(IProductCategoryData data)
            {
                ProductCategories = data.ProductCategories;
                if (callback != null)
                    callback(this);
            });
        }
    }
}
