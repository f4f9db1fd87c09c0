/*
 * Tooltip for one product: its name with either production time and warehouse count, or an unlock
 * level. ShowProduct fills the time view and places the tooltip just above the pressed item.
 * ShowUnlockInfo swaps to the unlock label. The unlock and warehouse views are optional and
 * skipped when unassigned.
 */
using Assets.LanraRa.UI.Core.Views;
using UnityEngine;
using TMPro;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.Engine.UI.Components;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
	public class ProductTooltip : UIPanelView
	{
		[SerializeField] private TextMeshProUGUI _productName;
		[SerializeField] private TextGameObject _producteTime;
		[SerializeField] private TextGameObject _unlockLevel;
		[SerializeField] private TextGameObject _warehouseCounter;

		[Inject] public AllaVex.GameLogic.PlayerProfile.Models.Api.IPlayerProfile jPlayerProfile { get; set; }

		[Inject] public IProductsData jProductsData { get; set; }

		public void ShowProduct(Product product, int time, RectTransform target)
		{
			// Resets to the time view, since ShowUnlockInfo may have hidden it earlier.
			if (this._unlockLevel != null)
				this._unlockLevel.gameObject.SetActive(false);
			this._producteTime.gameObject.SetActive(true);
			this._productName.text = product.ProductName;
			this._producteTime.Text.text = UiUtilities.GetFormattedTimeFromSeconds_H_M_S(time);

			if (this._warehouseCounter != null)
			{
				this.ShowWarehouseCounterInfo(this.jPlayerProfile.PlayerResources.GetProductCount(product.ProductTypeID));
			}

			// Moves to the target's world position, then raises anchored y by a fifth of the
			// target's height; a 100-unit-tall target lifts it 20 units.
			RectTransform tooltipTransform = (RectTransform)transform;
			var targetPosition = target.transform.position;
			tooltipTransform.position = targetPosition;
			var tooltipAnchoredPosition3D = tooltipTransform.anchoredPosition3D;
			tooltipAnchoredPosition3D.y = tooltipAnchoredPosition3D.y + target.sizeDelta.y * 0.2f;
			tooltipTransform.anchoredPosition3D = tooltipAnchoredPosition3D;
		}

		private void ShowWarehouseCounterInfo(int count)
		{
			this._warehouseCounter.gameObject.SetActive(true);
			this._warehouseCounter.Text.text = count.ToString();
		}

		public void ShowUnlockInfo(int level)
		{
			// Without an unlock label, the current view stays as it is.
			if (this._unlockLevel == null)
				return;

			this._producteTime.gameObject.SetActive(false);
			if (this._warehouseCounter != null)
				this._warehouseCounter.gameObject.SetActive(false);
			this._unlockLevel.gameObject.SetActive(true);
			// Shows level + 1, so a level of 4 is displayed as 5 after the localized label.
			this._unlockLevel.Text.text = Singleton<LocalizationMLS>.Instance.GetText("TOOLTIP_UNLOCK_LABEL", false) + " " + (level + 1);
		}
	}
}
