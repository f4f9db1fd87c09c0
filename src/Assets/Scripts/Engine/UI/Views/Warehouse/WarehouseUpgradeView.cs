using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace Assets.Scripts.Engine.UI.Views.Warehouse
{
	/// <summary>
	/// The upgrade part of the warehouse panel: the building upgrade panel (price, required products, upgrade
	/// button) for the warehouse, shown inside the warehouse panel, which it tells when the player closes it.
	/// </summary>
	public class WarehouseUpgradeView : UpgradePanelView
	{
		private Action _onClose;

		public void UpdatePanel(IWarehouseMapObject warehouse, UIPanelView parentPanel, Action onClose)
		{
			_onClose = onClose;
			RefreshPanel(warehouse, parentPanel);
		}

		public void OnCloseButtonClick()
		{
			if (_onClose != null)
			{
				_onClose();
			}
			else
			{
				Hide();
			}
		}
	}
}
