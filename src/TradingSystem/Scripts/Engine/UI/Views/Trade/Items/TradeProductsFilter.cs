/*
 * Sector toggle strip for the shop. Each toggle maps to a ProductsFilterType, and the first toggle
 * that is on is read back as CurrentSelectedCategory. Turning a new toggle on locks all toggles,
 * marks the strip busy and dispatches SignalOnProductsFilterChanged. The user-trade-data-updated
 * signal later runs RefreshFiltersAvailability, which re-enables the toggles by player level and
 * clears the busy flag. Industry can be enabled only while the heavy-industry sector is unlocked,
 * and the market toggle is shown only from the auction opening level.
 */
namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
	using System.Collections.Generic;
	using AllaVex.Engine.UI.Views.Shared.Filters;
	using AllaVex.GameLogic.Auction;
	using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
	using AllaVex.GameLogic.GameManager.Models.api;
	using AllaVex.GameLogic.PlayerProfile.Models.Api;
	using strange.extensions.mediation.impl;
	using strange.extensions.signal.impl;
	using UnityEngine;
	using UnityEngine.UI;

	public class TradeProductsFilter : View
	{
		#region Fields
		[SerializeField]
		private List<TradeProductsToogleFilter> _productsFilterList;

		[SerializeField]
		private Toggle _auctionToggle;

		/// <summary>
		/// Set when a change is dispatched and cleared by RefreshFiltersAvailability. While it is
		/// set, later selections update _lastFilter but dispatch nothing.
		/// </summary>
		private bool		_isBusy;
		/// <summary>
		/// Compared in the toggle listener, so a toggle turning on for the category already
		/// recorded dispatches nothing.
		/// </summary>
		private ProductsFilterType _lastFilter;

		[Inject]
		public IAuctionData			 jAuctionData { get; set; }

		[Inject]
		public IAuctionConfigData	 jAuctionConfigData { get; set; }

		[Inject]
		public IPlayerProfile		 jPlayerProfile { get; set; }

		[Inject]
		public IGameManager			 jGameManager { get; set; }

		public Signal<TradeProductsFilter> SignalOnProductsFilterChanged = new Signal<TradeProductsFilter>();

		[Inject] public SignalOnUserTradeDataUpdated jSignalOnUserTradeDataUpdated { get; set; }
		#endregion


		#region API methods
		public void SetActiveButtons(bool state)
		{
			foreach (TradeProductsToogleFilter filter in this._productsFilterList)
			{
				filter.Toggle.gameObject.SetActive(state);
			}
		}
		#endregion


		#region Methods
		protected void OnEnable()
		{
			// The market toggle is reset to off on each enable, then shown or hidden by player
			// level.
			_auctionToggle.isOn = false;
			CheckMarketButtonStatus();
		}

		protected override void Awake()
		{
			base.Awake();

			jSignalOnUserTradeDataUpdated.AddListener(RefreshFiltersAvailability);

			foreach (TradeProductsToogleFilter toggle in this._productsFilterList)
			{
				// Only on-events count; the off event of the previously selected toggle fails the
				// state check.
				toggle.Toggle.onValueChanged.AddListener
				(
					(state) =>
					{
						if (state && _lastFilter != CurrentSelectedCategory)
						{
							_lastFilter = CurrentSelectedCategory;

							if(_isBusy)
							{
								return;
							}
							_isBusy = true;

							TurnOffFilters();
							this.SignalOnProductsFilterChanged.Dispatch(this);
						}
					}
					);

				// Every toggle starts non-interactable until a refresh enables it.
				this.SetFilterEnabled(false, toggle);
			}

			CheckMarketButtonStatus();
		}

		public void TurnOffFilters()
		{
			foreach (TradeProductsToogleFilter filter in this._productsFilterList)
			{
				this.SetFilterEnabled(false, filter);
			}
		}

		public void TurnOnFilters()
		{
			foreach (TradeProductsToogleFilter filter in this._productsFilterList)
			{
				this.SetFilterEnabled(true, filter);
			}
		}

		private void CheckMarketButtonStatus()
		{
			_auctionToggle.gameObject.SetActive(jPlayerProfile.CurrentLevelData.CurrentLevel >= jAuctionConfigData.OpenAuctionLevel);
		}

		public void RefreshFiltersAvailability()
		{
			foreach (TradeProductsToogleFilter toggle in _productsFilterList)
			{
				// LevelsForFilters is indexed by the enum value of the category; a player level
				// equal to that entry enables the toggle and one below disables it, with Industry
				// still subject to its sector lock.
				this.SetFilterEnabled(jPlayerProfile.CurrentLevelData.CurrentLevel >= jAuctionData.LevelsForFilters[(int)toggle.ProductsFilterCategory], toggle);
			}
			CheckMarketButtonStatus();
			_isBusy = false;
		}

		#endregion


		#region Properties
		public ProductsFilterType CurrentSelectedCategory
		{
			get
			{
				// Returns the first toggle found on, or None when all toggles are off.
				foreach (TradeProductsToogleFilter filter in this._productsFilterList)
				{
					if (filter.Toggle.isOn)
					{
						return filter.ProductsFilterCategory;
					}
				}

				return ProductsFilterType.None;
			}

			set
			{
				foreach (TradeProductsToogleFilter filter in this._productsFilterList)
				{
					if (filter.ProductsFilterCategory == value && !filter.Toggle.isOn)
					{
						// Setting isOn fires the toggle listener, which may dispatch the change
						// signal. Industry stays off while its sector is locked, and an already-on
						// toggle is left unchanged.
						filter.Toggle.isOn = this.CanEnableProductsFilter(filter);
						break;
					}
				}
			}
		}
		#endregion


		#region Utils methods
		private void SetFilterEnabled(bool isEnabled, TradeProductsToogleFilter filter)
		{
			if (isEnabled)
			{
				// Disabling is unconditional; enabling still passes through the Industry sector
				// check.
				isEnabled = this.CanEnableProductsFilter(filter);
			}

			filter.Toggle.interactable = isEnabled;
		}

		private bool CanEnableProductsFilter(TradeProductsToogleFilter filter)
		{
			return filter.ProductsFilterCategory != ProductsFilterType.Industry ||
				!jGameManager.IsSectorLocked(BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId());
		}
		#endregion
	}
}
