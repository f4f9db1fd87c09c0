/*
 * Unity UI panel that shows the player's warehouse contents, fill level and currency balances, and
 * hosts an upgrade sub-panel. When the show effect ends it hides the HUD currency objects and
 * rebuilds the panel through UpdatePanel; when the hide effect ends it restores them and closes
 * the sub-panel. UpdatePanel computes the fill ratio, colours the count text, then recreates one
 * card per non-empty product, sorted by count descending, wiring tooltip and selection callbacks.
 * The last pressed card is kept in one field so only it stays selected. UpdatePanel finishes by
 * opening the upgrade sub-panel through UpgradeButtonClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Warehouse
{
	public class WarehouseView  : UIPanelView
	{
		[SerializeField] private WarehouseUpgradeView _upgradePanel;
		[SerializeField] private Text _tooltipText;
		[SerializeField] private TextCounterEffect _premiumAmount;
		[SerializeField] private TextCounterEffect _softAmount;
		[SerializeField] private ItemContainer _warehouseResourcesItemContainer;
		[SerializeField] private HorizontalProgressBar _capacitySlider;
		[SerializeField] private ProductCountCard _resourceItemPrefab;
		[SerializeField] private TextMeshProUGUI _warehouseCapthity;
		[SerializeField] private Color _greenCapathityColor;
		[SerializeField] private Color _orangeCapathityColor;
		[SerializeField] private Color _redCapathityColor;
		[SerializeField] private int _maxScrollCapacity;
		[SerializeField] private ScrollRect _warehouseScrollRect;
		[SerializeField] private GameObject _hudCurrencySoft;
		[SerializeField] private GameObject _hudCurrencyHard;
		
		
		/// <summary>
		/// Assigned by UpdatePanel; the colour text and UpgradeButtonClick read it, and the latter
		/// does nothing while it is null.
		/// </summary>
		public IWarehouseMapObject Warehouse;
		/// <summary>
		/// True from UpgradeButtonClick until OnUpgradeSubViewClose; while true, UpdatePanel does
		/// not hide the upgrade panel at its start.
		/// </summary>
		private bool _isUpgradePanelActive;
		/// <summary>
		/// Card last reported by a pointer-down; reset to null on every rebuild.
		/// </summary>
		private ProductCountCard _currentSelectedItem;
		
		[Inject]public IProductsData jProductsData { get; set; }
		[Inject]public virtual IPlayerProfile jPlayerProfile { get; set; }
		[Inject]public SignalOnCapacityChanged jSignalOnCapacityChanged { get; set; }
		[Inject]public SignalShowBankPanel jSignalShowBankPanel { get; set; }
		[Inject]public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }
		[Inject]public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }
		[Inject]public IProductTextureContainer jProductTextureContainer { get; set; }

		protected override void ShowEffectEnded(ISpecialEffect specialEffect)
		{
			base.ShowEffectEnded(specialEffect);
			
			_hudCurrencySoft.SetActive(false);
			_hudCurrencyHard.SetActive(false);
			
			UpdatePanel(Warehouse);
			UpdateUserHudData();
		}

		protected override void HideEffectEnded(ISpecialEffect specialEffect)
		{
			base.HideEffectEnded(specialEffect);
			
			_hudCurrencySoft.SetActive(true);
			_hudCurrencyHard.SetActive(true);
			
			OnUpgradeSubViewClose();
		}

		/// <summary>
		/// Colour follows the slider fill: up to 0.51 green, above that up to 0.75 orange, from
		/// 0.76 red; a fill of 0.5 gives green and 0.8 gives red.
		/// </summary>
		private void SetCurrentCapacityValueColor()
		{
			if (_capacitySlider.FillAmount <= 0.51f)
			{
				_warehouseCapthity.text = "<color=#"+ ColorUtility.ToHtmlStringRGBA(_greenCapathityColor)+">"+ jPlayerProfile.PlayerResources.ProductsCount +"</color>/"+ Warehouse.MaxCapathity;
			}
			else if (_capacitySlider.FillAmount > 0.51f && _capacitySlider.FillAmount <=0.75f)
			{
				_warehouseCapthity.text = "<color=#"+ ColorUtility.ToHtmlStringRGBA(_orangeCapathityColor)+">"+ jPlayerProfile.PlayerResources.ProductsCount +"</color>/"+ Warehouse.MaxCapathity;
			}
			else if (_capacitySlider.FillAmount >= 0.76f)
			{
				_warehouseCapthity.text = "<color=#"+ ColorUtility.ToHtmlStringRGBA(_redCapathityColor)+">"+ jPlayerProfile.PlayerResources.ProductsCount +"</color>/"+ Warehouse.MaxCapathity;
			}
		}

		private void UpdateUserHudData()
		{
			_premiumAmount.text = jPlayerProfile.PlayerResources.HardCurrency;
			_softAmount.text = jPlayerProfile.PlayerResources.SoftCurrency;
		}
		
		/// <summary>
		/// Closes this panel before asking the bank panel to open on its soft tab.
		/// </summary>
		public void OnSoftBankButtonClick()
		{
			Hide();
			jSignalShowBankPanel.Dispatch(StartTabType.Soft);
		}
		
		public void OnPremiumBankButtonClick()
		{
			Hide();
			jSignalShowBankPanel.Dispatch(StartTabType.Hard);
		}

		/// <summary>
		/// Truncates toward zero instead of rounding: 0.678 with two digits gives
		/// Math.Truncate(67.8) / 100 = 0.67.
		/// </summary>
		private float RoundWarehouseValue(float value, int digits)
		{
			var power = Math.Pow(10, digits);
			var temp = Math.Truncate(power * value)/power;
			return (float)temp;
		}

		/// <summary>
		/// Throws on a null warehouse before any UI is touched.
		/// </summary>
		public void UpdatePanel(IWarehouseMapObject warehouse, bool isHideSubView = true)
		{
			if (warehouse == null)
			{
				const string nullWarehouseExceptionMessage = "Warehouse can not be null.";
				throw new Exception(nullWarehouseExceptionMessage);
			}

			// The card container is created lazily, on the first update.
			if (!_warehouseResourcesItemContainer.IsInstantiateed)
			{
				_warehouseResourcesItemContainer.InstaniteContainer(_resourceItemPrefab, 0);
			}

			if (isHideSubView && !_isUpgradePanelActive)
			{
				_upgradePanel.Hide();
			}
			
			Warehouse = warehouse;
	
			// The float cast avoids integer division: 30 products in a capacity of 40 gives 0.75;
			// a zero capacity yields infinity, or NaN when the warehouse is empty.
			var normCapataty = (float)jPlayerProfile.PlayerResources.ProductsCount / jPlayerProfile.PlayerResources.WarehouseCapacity;
			_capacitySlider.FillAmount = RoundWarehouseValue(normCapataty,2);
			// Listeners receive the untruncated ratio, while the slider holds the two-digit
			// truncated one.
			jSignalOnCapacityChanged.Dispatch(normCapataty);

			SetCurrentCapacityValueColor();

			// Old cards are deselected and unhooked from pointer-down before clearing, so a
			// discarded card can no longer change the current selection.
			foreach (var productCountCard in _warehouseResourcesItemContainer.CurrentItems.Cast<ProductCountCard>())
			{
				productCountCard.OnDeselected();
				productCountCard.SignalOnPointerDown.RemoveListener(SelectItemCallback);
			}
			
			_warehouseResourcesItemContainer.ClearCurrentItems();

			// Products with a zero count are skipped; Dictionary.Add throws if two indices yield
			// equal products.
			var dic = new Dictionary<Product,int>();
			
			for (int i = 0; i < jPlayerProfile.PlayerResources.GetProductsTypesCount(); i++)
			{
				var product = jPlayerProfile.PlayerResources.GetProductByIndex(i);

				if (product.Value == 0)
				{
					continue;
				}
				
				var newProductObj = jProductsData.GetProduct(product.Key);
				
				dic.Add(newProductObj, product.Value);
			}

			// Rebuilt from a count-descending sequence so the cards below are added largest count
			// first, e.g. counts 3, 12, 7 come out as 12, 7, 3.
			dic = dic.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

			foreach (var setKeyValuePair in dic)
			{
				ProductCountCard productCountCard = (ProductCountCard)_warehouseResourcesItemContainer.AddItem();
				
				// Each card gets the product looked up again by type id, its sprite, and the
				// stored count.
				productCountCard.Initialize(jProductsData.GetProduct(setKeyValuePair.Key.ProductTypeID), jProductTextureContainer.GetProductSprite(setKeyValuePair.Key.ProductTypeID), true, setKeyValuePair.Value);

				// Removing before adding keeps each listener on a card at most once.
				productCountCard.SignalOnSelected.RemoveListener(OnItemSelect);
				productCountCard.SignalOnSelected.AddListener(OnItemSelect);

				productCountCard.SignalOnHideTooltip.RemoveListener(OnItemHide);
				productCountCard.SignalOnHideTooltip.AddListener(OnItemHide);
				
				productCountCard.SignalOnPointerDown.RemoveListener(SelectItemCallback);
				productCountCard.SignalOnPointerDown.AddListener(SelectItemCallback);

			}

			_currentSelectedItem = null;
			
			// Vertical scrolling is on only when the card count exceeds _maxScrollCapacity.
			_warehouseScrollRect.vertical = _warehouseResourcesItemContainer.CurrentItems.Count > _maxScrollCapacity ? true : false;

			// Warehouse is non-null here, so every update ends by showing the upgrade sub-panel
			// and refreshing the currency text.
			UpgradeButtonClick();
		}

		private void OnItemHide()
		{
			jSignalOnNeedToHideTooltip.Dispatch();
		}

		/// <summary>
		/// For product item tooltips, the go-to action is set to close this panel before the
		/// tooltip is dispatched.
		/// </summary>
		private void OnItemSelect(TooltipData tooltipData)
		{
			switch (tooltipData.Type)
			{
				case TooltipType.ProductItems:
					tooltipData.OnGoToClickAction = Hide;
					break;
			}

			jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
		}

		/// <summary>
		/// Deselects the previously pressed card unless the same card was pressed again, so at most
		/// one card stays selected.
		/// </summary>
		private void SelectItemCallback(ProductCountCard productCountCard)
		{
			if (_currentSelectedItem != null && _currentSelectedItem != productCountCard)
			{
				_currentSelectedItem.OnDeselected();
			}
			
			_currentSelectedItem = productCountCard;
		}

		public void UpgradeButtonClick()
		{
			if (Warehouse != null)
			{
				_isUpgradePanelActive = true;
				
				_upgradePanel.UpdatePanel(Warehouse, this, OnUpgradeSubViewClose);
				
				_upgradePanel.Show();
				UpdateUserHudData();
			}
		}
		
		/// <summary>
		/// Handed to the upgrade panel as its close callback and also run when the hide effect
		/// ends.
		/// </summary>
		private void OnUpgradeSubViewClose()
		{
			_isUpgradePanelActive = false;
			_upgradePanel.Hide();
		}
	}
}
