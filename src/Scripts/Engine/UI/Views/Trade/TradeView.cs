/*
 * Switches a trade panel between a shop sub-panel and a market sub-panel, driven by change signals
 * from a tab filter and a products filter that PostConstruct wires up. Show reads the tab stored
 * by Initialize, subscribes to ad events, opens that tab and refreshes the video button. Hide
 * removes those subscriptions and hides the current sub-panel. The handlers compare against
 * _currentTabFilter and _currentProductsFilter to skip repeat selections, and the ad counters, the
 * video button and the refresh button all depend on which tab is current. The arrow buttons push
 * the current panel's ScrollRect at a fixed horizontal velocity.
 */
namespace Assets.Scripts.Engine.UI.Views.Trade
{
	using System;
	using Assets.LanraRa.UI.Core.Views;
	using Assets.Scripts.Engine.ExternalServices.Model.api;
	using Assets.Scripts.Engine.UI.Views.Bank;
	using Assets.Scripts.Engine.UI.Views.Trade.Items;
	using Assets.Scripts.Engine.UI.Views.Trade.Tabs;
	using AllaVex.GameLogic.PlayerProfile.Models.Api;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	/// <inheritdoc cref="UIPanelView"/>
	/// <summary>
	/// Отображение панели Trading.
	/// </summary>
	public class TradeView : UIPanelView
	{
		#region Fields
		[SerializeField]
		private TradeFilter		_tradeFilter;

		[SerializeField]
		private TradeProductsFilter _tradeProductsFilter;

		[SerializeField]
		private TextMeshProUGUI	_title;

		/// <summary>
		/// Horizontal ScrollRect velocity applied by the arrow buttons: the left arrow uses it as
		/// positive, the right arrow as negative.
		/// </summary>
		[SerializeField]
		private float			_scrollVelocityByButton		= 1500f;

		[SerializeField]
		private ShopPanelView	_shopPanel;

		[SerializeField]
		private MarketPanelView	_marketPanel;

		/// <summary>
		/// Compared against the panel's AvailableSlotsCount: with 5 slots and the default 6, both
		/// arrows are disabled.
		/// </summary>
		[SerializeField]
		private float			_visibleSlotCount = 6f;

		[SerializeField]
		private Button _leftArrow;

		[SerializeField]
		private Button _rightArrow;

		[SerializeField]
		private Button _watchVideoButton;

		[SerializeField]
		private TradeAdView _tradeAdView;

		[Inject]
		public SignalShowBankPanel jSignalShowBankPanel { get; set; }

		[Inject]
		public IAdsWrapper jAdsWrapper { get; set; }

		[Inject]
		public IPlayerProfile jPlayerProfile { get; set; }

		/// <summary>
		/// Written by Initialize and read by Show to choose which tab opens first.
		/// </summary>
		private TradeType _tradeTypeToShow;

		private TradeType _currentTabFilter;

		private ProductsFilterType _currentProductsFilter;

		private BaseTradePanelView _currentPanel;
		#endregion


		#region Methods
		private void SetProductsFilter()
		{
			// Awake sets None, so the first time the shop is shown it falls back to Supply.
			if (_currentProductsFilter == ProductsFilterType.None)
			{
				_currentProductsFilter = ProductsFilterType.Supply;
			}
			_shopPanel.ProductsFilter = _currentProductsFilter;
		}

		private void ShowShopPanel()
		{
			_currentTabFilter = TradeType.Shop;
			_tradeProductsFilter.SetActiveButtons(true);

			_tradeAdView.Hide();
			_marketPanel.Hide();

			SetProductsFilter();
			_shopPanel.Show();
			// While the shop is updating auction data the product filters are turned off, so the
			// sector cannot change mid-update.
			if(_shopPanel.IsUpdatingUserAuctionData)
			{
				_tradeProductsFilter.TurnOffFilters();
			}
			else
			{
				_tradeProductsFilter.TurnOnFilters();
			}

			_title.text = Singleton<LocalizationMLS>.Instance.GetText("AUCTION_LABEL_SHOP");

			_currentPanel = _shopPanel;

			SetArrowsState();
		}

		private void ShowTradePanel()
		{
			_currentTabFilter = TradeType.Market;
			_tradeProductsFilter.SetActiveButtons(false);

			_tradeAdView.Hide();
			_shopPanel.Hide();

			_marketPanel.Show();
			_title.text = Singleton<LocalizationMLS>.Instance.GetText("AUCTION_LABEL_MARKET");

			_currentPanel = _marketPanel;

			SetArrowsState();
		}

		[PostConstruct]
		public void PostConstruct()
		{
			_tradeFilter.SignalOnFilterChanged.AddListener(this.OnTradeTabChange);
			_tradeProductsFilter.SignalOnProductsFilterChanged.AddListener(this.OnChangeSectorFilter);
		}

		private void OnTradeTabChange(TradeFilter tradeType)
		{
			// Reselecting the active tab does nothing. Awake's Unsupported value ensures the first
			// real selection is not skipped.
			if (_currentTabFilter == tradeType.CurrentSelectedCategory)
			{
				return;
			}

			_currentTabFilter = tradeType.CurrentSelectedCategory;

			switch (_currentTabFilter)
			{
				case TradeType.Shop:
					this.ShowShopPanel();
					break;
				// Any category other than Shop, including Unsupported, opens the market.
				default:
					this.ShowTradePanel();
					break;
			}

			SetVideoButtonStatus();
		}

		private void OnChangeSectorFilter(TradeProductsFilter filter)
		{
			if (_currentProductsFilter == filter.CurrentSelectedCategory)
			{
				return;
			}

			// SaveCurrentLots must run before the reassignment so the lots are stored under the
			// filter being left, not the new one.
			_shopPanel.IsRefreshBarAvailable = false;
			_shopPanel.SaveCurrentLots(_currentProductsFilter);
			_currentProductsFilter = filter.CurrentSelectedCategory;

			// On the market tab the new filter is only recorded; SetProductsFilter applies it the
			// next time the shop is shown.
			if (this._currentTabFilter == TradeType.Shop)
			{
				SetProductsFilter();
				_shopPanel.OnShopTabSwitch();
			}
		}
		#endregion

		protected override void Awake()
		{
			base.Awake();
			_currentTabFilter = TradeType.Unsupported;
			_currentProductsFilter = ProductsFilterType.None;

			// Presets the controls' selections while the tracked state stays Unsupported/None, so
			// the first tab and filter events are not treated as repeats.
			_tradeProductsFilter.CurrentSelectedCategory = ProductsFilterType.Supply;
			_tradeFilter.CurrentSelectedCategory = TradeType.Shop;
		}

		public void OpenConcreteCategory(TradeType tradeType)
		{
			_tradeFilter.CurrentSelectedCategory = tradeType;
			// Unlike OnTradeTabChange, any value other than Shop or Market throws here instead of
			// falling back to the market.
			switch (tradeType)
			{
				case TradeType.Shop:
					ShowShopPanel();
					break;
				case TradeType.Market:
					ShowTradePanel();
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(tradeType), tradeType, null);
			}
		}

		#region Overrides

		/// <summary>
		/// Handles actions needed at the time of adding to the scene
		/// </summary>
		public override void Initialize(object parameters)
		{
			base.Initialize(parameters);
			// parameters must be a boxed TradeType: a different type throws InvalidCastException
			// and null throws NullReferenceException on unboxing.
			_tradeTypeToShow = (TradeType)parameters;
		}



		/// <summary>
		/// Handles actions needed at the time of scene transition
		/// </summary>
		public override void Show()
		{

			base.Show();
			jAdsWrapper.VideoVatched.AddListener(VideoWatchedCallback);
			jAdsWrapper.VideoEnabled.AddListener(VideoEnabledCallback);
			_tradeAdView.CheckAdAvailability.AddListener(CheckForAd);

			// Called again after the category opens, because the button state depends on the tab,
			// which is only set by then.
			CheckForAd();

			OpenConcreteCategory(_tradeTypeToShow);
			SetVideoButtonStatus();
		}

		private void CheckForAd()
		{
			// A video is requested only when none is available; the button is refreshed either
			// way, with the request's outcome arriving later through VideoEnabledCallback.
			if(!jAdsWrapper.IsVideoAdAvailable)
			{
				jAdsWrapper.RequestEnabledVideo();
			}
			SetVideoButtonStatus();
		}

		/// <summary>
		/// Handles actions needed at the time of hide from the scene
		/// </summary>
		public override void Hide()
		{
			jAdsWrapper.VideoVatched.RemoveListener(VideoWatchedCallback);
			jAdsWrapper.VideoEnabled.RemoveListener(VideoEnabledCallback);
			_tradeAdView.CheckAdAvailability.RemoveListener(CheckForAd);

			_tradeAdView.Hide();
			_currentPanel.Hide();
			base.Hide();
		}
		#endregion

		public void RefreshButtonClick()
		{
			if (_currentTabFilter == TradeType.Shop)
			{
				_shopPanel.OnRefreshButtonClick();
			}
		}

		public void OnSoftBankButtonClick()
		{
			// The panel hides itself, dropping its ad listeners, before the bank panel is
			// requested with the chosen tab.
			Hide();
			jSignalShowBankPanel.Dispatch(StartTabType.Soft);
		}

		public void OnPremiumBankButtonClick()
		{
			Hide();
			jSignalShowBankPanel.Dispatch(StartTabType.Hard);
		}

		#region scroll and button methods
		public void LeftArrowClick()
		{
			LeftScrolling(_currentPanel.Scroll);
		}

		public void RightArrowClick()
		{
			RightScrolling(_currentPanel.Scroll);
		}

		public void OnWatchAdButtonClick()
		{
			// The button stays hidden while the ad view is open; SetVideoButtonStatus brings it
			// back on the next tab change or ad event.
			_watchVideoButton.gameObject.SetActive(false);
			_tradeAdView.InitTradeAd(_currentTabFilter);
			_tradeAdView.Show();
		}

		public void EnableAdVideoClick()
		{
			if(jAdsWrapper.IsVideoAdAvailable)
				jAdsWrapper.ShowVideo();
		}

		public void CancelAdTradeClick()
		{
			_tradeAdView.RestoreMarketPanelView();
		}

		private void VideoWatchedCallback(bool result)
		{
			// On success, the ad counter belonging to the current tab is reduced by one. On
			// failure, availability is checked again and the ad view is closed.
			if (result)
			{
				if (_currentTabFilter == TradeType.Shop)
				{
					jPlayerProfile.AdData[AdTypePanel.RefreshOrdersInMarket].AvailableAdsCount -= 1;
				}
				else
				{
					jPlayerProfile.AdData[AdTypePanel.RemoveOrderInMarket].AvailableAdsCount -= 1;
				}
				_tradeAdView.VideoWatched();
			}
			else
			{
				CheckForAd();
				_tradeAdView.Hide();
			}
		}

		private void VideoEnabledCallback(bool result)
		{
			SetVideoButtonStatus();
		}

		private void SetVideoButtonStatus()
		{
			var status = false;
			status = jAdsWrapper.IsVideoAdAvailable;
			// The button is shown only when a video is available and the tab's counter is above
			// zero: a count of 0 hides it even with a video ready.
			if (_currentTabFilter == TradeType.Shop)
			{
				_watchVideoButton.gameObject.SetActive(jPlayerProfile.AdData[AdTypePanel.RefreshOrdersInMarket].AvailableAdsCount <= 0 ? false : status);
			}
			else
			{
				_watchVideoButton.gameObject.SetActive(jPlayerProfile.AdData[AdTypePanel.RemoveOrderInMarket].AvailableAdsCount <= 0 ? false : status);
			}
		}

		private void LeftScrolling(ScrollRect scroll)
		{
			// At the far edge the position is first moved to 0.99 (and y to 0) before the velocity
			// is set.
			if (scroll.normalizedPosition.x >= 1f)
			{
				scroll.normalizedPosition = new Vector2(0.99f, 0f);
			}

			scroll.velocity = new Vector2(_scrollVelocityByButton, 0f);
		}

		private void RightScrolling(ScrollRect scroll)
		{
			if (scroll.normalizedPosition.x <= 0f)
			{
				scroll.normalizedPosition = new Vector2(0.01f, 0f);
			}

			scroll.velocity = new Vector2(-_scrollVelocityByButton, 0f);
		}

		public void OnScrollItemChanged(Vector2 position)
		{
			// Thresholds are asymmetric: the left arrow needs x above 0.01, the right arrow x
			// below 1; at x = 0.5 both are enabled.
			_leftArrow.interactable = position.x > 0.01f;
			_rightArrow.interactable = position.x < 1f;
		}

		private void SetArrowsState()
		{
			// The scroll is reset to its start on every tab switch, so at x = 0
			// OnScrollItemChanged disables the left arrow and enables the right one.
			_currentPanel.Scroll.normalizedPosition = new Vector2(0f, 0f);

			if (_currentPanel.AvailableSlotsCount <= _visibleSlotCount)
			{
				_rightArrow.interactable = _leftArrow.interactable = false;
			}
			else
			{
				OnScrollItemChanged(_currentPanel.Scroll.normalizedPosition);
			}
		}
		#endregion
	}
}
