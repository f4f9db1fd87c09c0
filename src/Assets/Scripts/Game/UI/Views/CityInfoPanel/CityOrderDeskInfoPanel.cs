/*
 * Shows a floating info panel beside a clicked city order desk truck slot. The panel lists the
 * product the slot needs, the coin reward, and either a load button or a buy button. A click
 * dispatched on SignalOnCityOrderDeskItemClick stores the slot view and calls Init. Dispatching
 * null on the same signal makes Init hide the panel. Products-state changes re-run Init while the
 * panel is active, so counts and buttons stay current. The buy path shows a not-enough-resources
 * popup and, on Ok, runs the same load path as the load button, which starts the fly animations
 * and then calls the slot view's own load handler.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine.UI.Views.Trade.Items;

namespace Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel
{
	public class CityOrderDeskInfoPanel : View
	{
		/// <summary>
		/// Lowest anchored Y the panel may take; SetOffset clamps to it and switches to the bottom
		/// corner when it does.
		/// </summary>
		[SerializeField]
		private int _minPositionY;
		[SerializeField]
		private TextMeshProUGUI _rewardCoinsText;
		[SerializeField]
		private TextMeshProUGUI _productNameText;
		[SerializeField]
		private TextMeshProUGUI _productPrice;
		[SerializeField]
		private GameObject _buyProductButton;
		[SerializeField]
		private GameObject _loadProductButton;
		[SerializeField]
		private RectTransform _cornerRect;
		[SerializeField]
		private RectTransform _bottomCornerRect;

		private CacheMonobehavior _cacheMonobehavior;

		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		public CacheMonobehavior CacheMonobehavior => _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));
		public GameObject LoadProductButton => _loadProductButton;

		/// <summary>
		/// Card that shows the owned and required counts of the slot's product; Init fills it each
		/// time.
		/// </summary>
		public ProductCountCard Item;

		#region Injects

		[Inject]
		public IProductTextureContainer jProductTextureContainer { get; set; }

		[Inject]
		public IPlayerProfile jPlayerProfile { get; set; }

		[Inject]
		public IProductsData jProductsData { get; set; }

		[Inject]
		public IInjectionBinder jInjectionBinder { get; set; }

		[Inject]
		public IPopupManager jPopupManager { get; set; }

		[Inject]
		public SignalOnCityOrderDeskItemClick jSignalOnCityOrderDeskItemClick { get; set; }

		[Inject]
		public StartSpendedProductsAnimationSignal jStartSpendedProductsAnimationSignal { get; set; }

		[Inject]
		public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

		[Inject]
		public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

		[Inject]
		public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

		[Inject]
		public SignalOnProductsStateChanged jSignalOnProductsStateChanged { get; set; }

		#endregion

		[PostConstruct]
		public void PostConstruct()
		{
			jSignalOnCityOrderDeskItemClick.AddListener(OnCityOrderDeskItemClick);
			// Init is skipped while the panel is hidden, because with a slot still stored it would
			// activate the panel again.
			jSignalOnProductsStateChanged.AddListener((signal, objects) =>
			{
				if (gameObject.activeInHierarchy)
				{
					Init();
				}
			});
		}

		private TruckSlotView _currentTruckSlotView;

		public void HideInfoPanelCorrectly()
		{
			// This panel's own listener receives null, clears the stored slot, and Init then
			// deactivates the panel.
			jSignalOnCityOrderDeskItemClick.Dispatch(null);
		}

		private void OnCityOrderDeskItemClick(TruckSlotView truckSlotView)
		{
			_currentTruckSlotView = truckSlotView;
			Init();
		}

		public void Init()
		{
			if (_currentTruckSlotView == null)
			{
				gameObject.SetActive(false);
				return;
			}

			var product = jProductsData.GetProduct(_currentTruckSlotView.CurrentTruckSlot.ProductTypeID);
			int currentPlayerProductCount = jPlayerProfile.PlayerResources.GetProductCount(_currentTruckSlotView.CurrentTruckSlot.ProductTypeID);

			// Cost of the missing units is HardPrice times the shortfall, e.g. HardPrice 3, need
			// 10, own 4 gives 18; the buy button is shown only when there is a shortfall.
			_productPrice.text = (product.HardPrice * (_currentTruckSlotView.CurrentTruckSlot.ProductsNeed - currentPlayerProductCount)).ToString();
			_productNameText.text = product.ProductName;

			// Exactly one of the buy and load buttons is active.
			bool hasEnoughResources = currentPlayerProductCount >= _currentTruckSlotView.CurrentTruckSlot.ProductsNeed;
			_buyProductButton.SetActive(!hasEnoughResources);
			_loadProductButton.SetActive(hasEnoughResources);

			var requirementItem = jInjectionBinder.GetInstance<IProductRequirementItem>();
			requirementItem.ProductID = _currentTruckSlotView.CurrentTruckSlot.ProductTypeID.Value;
			requirementItem.Count = _currentTruckSlotView.CurrentTruckSlot.ProductsNeed;

			Item.Initialize(
				jProductsData.GetProduct(_currentTruckSlotView.CurrentTruckSlot.ProductTypeID),
				jProductTextureContainer.GetProductSprite(_currentTruckSlotView.CurrentTruckSlot.ProductTypeID),
				true,
				currentPlayerProductCount,
				_currentTruckSlotView.CurrentTruckSlot.ProductsNeed);

			// Listeners are removed before being added so repeated Init calls on the same card do
			// not stack duplicates.
			Item.SignalOnSelected.RemoveListener(OnItemSelect);
			Item.SignalOnSelected.AddListener(OnItemSelect);

			Item.SignalOnHideTooltip.RemoveListener(OnHideItem);
			Item.SignalOnHideTooltip.AddListener(OnHideItem);

			_rewardCoinsText.text = _currentTruckSlotView.CurrentTruckSlot.CoinsReward.ToString();

			// The panel is activated before SetOffset, whose corner checks read activeInHierarchy,
			// which is false for children of an inactive panel.
			gameObject.SetActive(true);

			// The panel first takes the slot's world position, and SetOffset then shifts it in
			// anchored space.
			CacheMonobehavior.CachedTransform.position = _currentTruckSlotView.transform.position;

			SetOffset(_currentTruckSlotView.transform as RectTransform);
		}

		private void OnHideItem()
		{
			jSignalOnNeedToHideTooltip.Dispatch();
		}

		private void OnItemSelect(TooltipData tooltipData)
		{
			switch (tooltipData.Type)
			{
				case TooltipType.ProductItems:
					// For product tooltips, the go-to action closes this panel through the null
					// dispatch.
					tooltipData.OnGoToClickAction = HideInfoPanelCorrectly;
					break;
			}

			jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
		}

		public void OnLoadButtonClick()
		{
			float x = 0;
			// Offset of the box height on Y, subtracted below, so the spent-products animation
			// starts that far under the box.
			Vector3 correctToBoxPosition = new Vector3(x, ((RectTransform)_currentTruckSlotView.BoxTransform).sizeDelta.y, 0);
			var price = new Dictionary<Id<Product>, int> { { _currentTruckSlotView.CurrentTruckSlot.ProductTypeID, _currentTruckSlotView.CurrentTruckSlot.ProductsNeed } };

			// The coin reward text flies to soft coins from this panel's position, converted with
			// ScreenToWorldPoint.
			jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(transform.position), FlyDestinationType.SoftCoins, null, _currentTruckSlotView.CurrentTruckSlot.CoinsReward.ToString());
			jStartSpendedProductsAnimationSignal.Dispatch(_currentTruckSlotView.BoxTransform.position - correctToBoxPosition, price);

			// The actual load is left to the slot view, after both animations have been
			// dispatched.
			_currentTruckSlotView.OnLoadButtonClick();
		}

		public void BuyProductButtonClick()
		{
			// The price lists the full needed count of the slot's product, not only the shortfall.
			var productPrice = new Price { PriceType = PriceType.OnlyResources, ProductsPrice = new Dictionary<Id<Product>, int>() };
			productPrice.ProductsPrice.Add(_currentTruckSlotView.CurrentTruckSlot.ProductTypeID, _currentTruckSlotView.CurrentTruckSlot.ProductsNeed);

			// On Ok the load path runs as if the load button had been pressed; any other result
			// does nothing.
			jPopupManager.Show(new NotEnoughResourcesPopupSettings(productPrice), result =>
			{
				if (result == PopupResult.Ok)
				{
					OnLoadButtonClick();
				}
			});
		}

		public void SetOffset(RectTransform targetObject)
		{
			var rect = (RectTransform)transform;
			var position = rect.anchoredPosition;
			// Shifts right by half the target's width plus the corner's width, e.g. target 200 and
			// corner 30 move the panel 130 units.
			position.x += (targetObject.sizeDelta.x * .5f + _cornerRect.sizeDelta.x);

			// If current position Y cant fit min value, change corner to bottom and set min value to position.Y
			if (position.y < _minPositionY)
			{
				position.y = _minPositionY;

				if (_cornerRect.gameObject.activeInHierarchy)
				{
					_cornerRect.gameObject.SetActive(false);
				}

				if (!_bottomCornerRect.gameObject.activeInHierarchy)
				{
					_bottomCornerRect.gameObject.SetActive(true);
				}
			}
			else
			{
				// Position fits, so the side corner is shown and the bottom one hidden; the
				// activeInHierarchy checks skip redundant SetActive calls.
				if (!_cornerRect.gameObject.activeInHierarchy)
				{
					_cornerRect.gameObject.SetActive(true);
				}

				if (_bottomCornerRect.gameObject.activeInHierarchy)
				{
					_bottomCornerRect.gameObject.SetActive(false);
				}
			}

			rect.anchoredPosition = position;
		}
	}
}
