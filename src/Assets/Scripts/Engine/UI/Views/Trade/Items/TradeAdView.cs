/*
 * Drives the video-ad overlay of the trading screen. InitTradeAd stores the trade type, shows the
 * watch state and plays the show animation. VideoWatched then either stops the shop section timer
 * and hides, or switches the market into item selection. Tapping the overlay, or cancelling on the
 * market, runs a coroutine that plays the hide animation, dispatches CheckAdAvailability and hides
 * after 0.3 seconds.
 */
using System.Collections;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.Engine.UI.Views.Trade.Tabs;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <inheritdoc cref="UIPanelView" />
/// <summary>
/// View для просмотра рекламы в торговле.
/// </summary>
public class TradeAdView : UIPanelView, IPointerDownHandler
{
	#region Fields

	[SerializeField]
	private GameObject _watchVideo;

	[SerializeField]
	private TextMeshProUGUI _watchVideoDescription;

	[SerializeField]
	private GameObject _cancelVideo;

	[SerializeField]
	private TextMeshProUGUI _cancelVideoDescription;

	[SerializeField]
	private GameObject _marketAdFade;

	[SerializeField]
	private ShopPanelView _shopPanel;

	[SerializeField]
	private MarketPanelView _marketPanel;

	[SerializeField]
	private Animation _adPanelAnimations;

	/// <summary>
	/// Dispatched on every delayed hide, so TradeView, which listens while it is shown, can recheck
	/// ad availability.
	/// </summary>
	public Signal CheckAdAvailability = new Signal();

	private TradeType _currentTradeType;

	private TradeAdState _currentTadeAdState;

	#endregion

	#region UI methods

	public void InitTradeAd(TradeType tradeType)
	{
		this._currentTradeType = tradeType;

		SetAdPanelView(TradeAdState.WatchAd);

		_adPanelAnimations.Play("AdShow");
	}

	public void VideoWatched()
	{
		switch (_currentTradeType)
		{
			case TradeType.Shop:
				_shopPanel.StopSectionTimer();
				Hide();
				break;
			case TradeType.Market:
				SetAdPanelView(TradeAdState.SelectItem);
				_marketPanel.PrepareItemsForAdReplace();
				break;
		}
	}

	public IEnumerator HidePanelWithDelay()
	{
		if (Visible)
		{
			_adPanelAnimations.Play("AdHide");
		}

		_marketAdFade.SetActive(false);
		CheckAdAvailability.Dispatch();
		// The 0.3 second wait gives the AdHide animation time to play before Hide runs.
		yield return new WaitForSeconds(.3f);
		Hide();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// A tap closes the shop overlay in any state, but the market overlay only before a video
		// is watched, so a stray tap can't dismiss item selection.
		if (_currentTradeType == TradeType.Shop || _currentTadeAdState == TradeAdState.WatchAd)
		{
			StartCoroutine(HidePanelWithDelay());
		}
	}

	public void RestoreMarketPanelView()
	{
		_marketPanel.Show();
		StartCoroutine(HidePanelWithDelay());
	}

	private void SetAdPanelView(TradeAdState state)
	{
		_currentTadeAdState = state;
		switch (_currentTadeAdState)
		{
			case TradeAdState.WatchAd:
				_watchVideo.SetActive(true);
				_cancelVideo.SetActive(false);
				_marketAdFade.SetActive(false);
				_watchVideoDescription.text = Singleton<LocalizationMLS>.Instance.GetText(_currentTradeType == TradeType.Shop ? "TRADE_WATCH_AD_SHOP" : "TRADE_WATCH_AD_MARKET");
				break;
			case TradeAdState.SelectItem:
				_watchVideo.SetActive(false);
				_cancelVideo.SetActive(true);
				_marketAdFade.SetActive(true);
				_cancelVideoDescription.text = Singleton<LocalizationMLS>.Instance.GetText("TRADE_CANCEL_AD_MARKET");
				break;
		}
	}

	#endregion

	public enum TradeAdState
	{
		WatchAd,
		SelectItem
	}
}
