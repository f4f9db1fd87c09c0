/*
 * Fills a reusable item container with product icons in one of two modes: build requirements
 * (needed amount per product id against the player's stock) or products with times. Both modes
 * create the container on first use, clear it and add one item per dictionary entry. Long press
 * opens the shared ProductTooltip, pointer down fires a public signal, and pointer up hides the
 * tooltip. The dictionary from the last call in each mode is kept for the long-press lookup.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using strange.extensions.mediation.impl;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.Engine.UI.Components;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
	public class ProductsContainer : View
	{
		[SerializeField] private BuildingShopProductItem _productPrefab;
		[SerializeField] private ItemContainer _productsContainer;

		[Inject] public IPlayerProfile jPlayerProfile { get; set; }

		[Inject] public IProductTextureContainer jProductTextureContainer { get; set; }

		[Inject] public IHardTutorial jHardTutorial { get; set; }

		[Inject] public IProductsData jProductsData { get; set; }

		public ProductTooltip ProductTooltip;

		public Signal SignalOnPointerDown = new Signal();

		/// <summary>
		/// Last dictionary given to ShowProducts, keyed by Product.
		/// </summary>
		private Dictionary<Product, int> _productTimes;
		/// <summary>
		/// Last dictionary given to ShowProductsRequirementsForBuild, keyed by product id.
		/// </summary>
		private Dictionary<Id<Product>, int> _productsForBuild;

		public void ShowProductsRequirementsForBuild(Dictionary<Id<Product>, int> productsForBuild)
		{
			if (productsForBuild == null)
				throw new ArgumentNullException("productsForBuild");

			_productsForBuild = productsForBuild;
			InstantiateContainer();
			this._productsContainer.ClearCurrentItems();

			foreach (var productData in _productsForBuild)
			{
				// Resolves the id to product data, whose type id drives the sprite and stock
				// lookups.
				Product product = jProductsData.GetProduct(productData.Key);
				BuildingShopProductItem item = (BuildingShopProductItem)_productsContainer.AddItem();
				Sprite sprite = jProductTextureContainer.GetProductSprite(product.ProductTypeID);
				item.SetProduct(product, sprite);
				item.OnLongPress.AddListener(OnRequirementItemLongPress);
				item.SignalOnPointerDown.AddListener(OnPointerDown);
				item.SignalOnPointerUp.AddListener(OnPointerUp);
				// Need is the required amount and Current the player's count of that product, e.g.
				// need 5 with 3 held.
				item.RequiermentsCounter.Need = productData.Value;
				item.RequiermentsCounter.Current = jPlayerProfile.PlayerResources.GetProductCount(product.ProductTypeID);
				item.SetBounceAnimation(false);
			}
		}

		private void OnRequirementItemLongPress(BuildingShopProductItem pressedItem)
		{
			ProductTooltip.Show();
			// Looked up by ProductTypeID because this dictionary is keyed by id, not by Product.
			ProductTooltip.ShowProduct(pressedItem.Product, _productsForBuild[pressedItem.Product.ProductTypeID], (RectTransform)pressedItem.transform);
		}

		public void ShowProducts(Dictionary<Product, int> productsTimes)
		{
			if (productsTimes == null)
				throw new ArgumentNullException("productsTimes");

			_productTimes = productsTimes;
			InstantiateContainer();
			this._productsContainer.ClearCurrentItems();

			foreach (var pTime in _productTimes)
			{
				BuildingShopProductItem item = (BuildingShopProductItem)_productsContainer.AddItem();
				Sprite sprite = jProductTextureContainer.GetProductSprite(pTime.Key.ProductTypeID);
				item.SetProduct(pTime.Key, sprite);
				item.OnLongPress.AddListener(OnItemLongPress);
				item.SignalOnPointerDown.AddListener(OnPointerDown);
				item.SignalOnPointerUp.AddListener(OnPointerUp);
			}
		}

		/// <summary>
		/// Builds the container from the prefab only once; both Show methods rely on it existing
		/// before they clear it.
		/// </summary>
		private void InstantiateContainer()
		{
			if (this._productsContainer.IsInstantiateed)
				return;

			this._productsContainer.InstaniteContainer(this._productPrefab, 0);
		}

		private void OnItemLongPress(BuildingShopProductItem pressedItem)
		{
			ProductTooltip.Show();
			ProductTooltip.ShowProduct(pressedItem.Product, _productTimes[pressedItem.Product], (RectTransform)pressedItem.transform);
		}

		private void OnPointerDown()
		{
			SignalOnPointerDown.Dispatch();
		}

		/// <summary>
		/// Hiding on pointer up keeps a long-press tooltip open only until the press ends.
		/// </summary>
		private void OnPointerUp()
		{
			ProductTooltip.Hide();
		}
	}
}
