/*
 * Connects two global signals to the trading UI. The show signal routes to a tap on the trading
 * shop or market building of the global city map, and the hide signal hides the injected
 * TradeView. Listeners are attached in OnRegister and removed in OnRemove, so they act only while
 * the mediator is registered.
 */
namespace AllaVex.Engine.UI.Extensions.Trade
{
	using Assets.LanraRa.UI.Core.Views;
	using Assets.Scripts.Engine.UI.Views.Trade;
	using AllaVex.GameLogic.GameManager.Models.api;

	public class TradePanelMediator  : UIPanelMediator
	{
		#region Dependency Injection

		[Inject]
		public TradeView View { get; set; }

		[Inject]
		public SignalShowTradePanel jSignalShowAuctionPanel { get; set; }

		[Inject]
		public SignalHideTradePanel jSignalHideTradePanel { get; set; }

		[Inject]
		public IGameManager jGameManager { get; set; }
		#endregion


		#region Methods
		public override void OnRegister()
		{
			base.OnRegister();
			this.jSignalShowAuctionPanel.AddListener(this.OnSignalShowTradePanel);
			this.jSignalHideTradePanel.AddListener(this.OnSignalHideTradePanel);
		}


		public override void OnRemove()
		{
			base.OnRemove();
			this.jSignalShowAuctionPanel.RemoveListener(this.OnSignalShowTradePanel);
			this.jSignalHideTradePanel.RemoveListener(this.OnSignalHideTradePanel);
		}


		/// <summary>
		/// The panel is not shown directly here; it opens through the chosen building view's own
		/// tap handler.
		/// </summary>
		private void OnSignalShowTradePanel(bool isShop)
		{
			if (isShop)
			{
				jGameManager.GlobalCityMapView.TradingShopBuildingView.OnMapObjectViewTap();
			}
			else
			{
				jGameManager.GlobalCityMapView.TradingMarketBuildingView.OnMapObjectViewTap();
			}
		}


		private void OnSignalHideTradePanel()
		{
			this.View.Hide();
		}
		#endregion
	}
}
