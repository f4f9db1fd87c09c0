/*
 * Holds product balance data and the table that maps each product to a GoToType. LoadData hands
 * this object to the server loader. The completion handler indexes the loaded products by id for
 * GetProduct, prepares the source table, and only then reports back through the stored callback,
 * so lookups work once that callback fires.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using GameLogic.BuildingSystem.Products.Models.impl;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.GameLogic.BuildingSystem.Products.Models.impl
{
    [Serializable]
    public class ProductsData : IProductsData
    {
        /// <summary>
        /// Id index filled in OnUpdateProductsFromServer; it stays empty until loading completes,
        /// so GetProduct throws before then.
        /// </summary>
        private readonly Dictionary<Id<Product>, Product> _productsDic;
        [JsonIgnore]
        private Action<IGameBalanceData> _gameBalanceUpdateCallback;

        public ProductsData()
        {
            Products = new List<Product>();
            _productsDic = new Dictionary<Id<Product>, Product>();
        }

        [JsonProperty("products")]
        public List<Product> Products
        {
            get;
            set;
        }

        [JsonProperty("const")]
        public ProductSourceTable ProductSourceTable { get; set; }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id rather than returning null;
        /// GetProductNameById throws the same way.
        /// </summary>
        public Product GetProduct(Id<Product>productId)
        {
            if(_productsDic.ContainsKey(productId))
            {
                return _productsDic[productId];
            }
            throw new KeyNotFoundException("not found product id: " + productId );
        }

        /// <summary>
        /// Products absent from the source table map to TradingShop.
        /// </summary>
        public GoToType GetGoToTypeByProduct(Id<Product> productId)
        {
            return ProductSourceTable.GetGoToType(productId);
        }

        public string GetProductNameById(Id<Product> id)
        {
            return GetProduct(id).ProductName;
        }

        [JsonIgnore]
        public string DataHash { get; set; }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            _gameBalanceUpdateCallback = callback;
            serverCommunicator.LoadProducts(this, OnUpdateProductsFromServer);
        }

        /// <summary>
        /// Product ids must be unique, because Dictionary.Add throws on a repeated id.
        /// </summary>
        void OnUpdateProductsFromServer(IProductsData data)
        {
            for (int i = 0; i < data.Products.Count; i++)
            {
                _productsDic.Add(Products[i].ProductTypeID, Products[i]);
            }
            // When the server sent no const table, an empty one is created without Init, so every
            // product then resolves to TradingShop.
            if (ProductSourceTable != null)
            {
                ProductSourceTable.Init();
            }
            else
            {
                ProductSourceTable = new ProductSourceTable();
            }

            if (_gameBalanceUpdateCallback != null)
            {
                _gameBalanceUpdateCallback.Invoke(this);
            }
        }

        [JsonProperty("android_version")]
        public int AssetBundleVersion { get; set; }
        [JsonProperty("android_url")]
        public string AssetBundleUrl { get; set; }
    }
}
