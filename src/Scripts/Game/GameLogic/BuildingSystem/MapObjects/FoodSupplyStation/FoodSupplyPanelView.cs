/*
 * Drives the panel for one food supply building: it draws the building's slot items, countdown,
 * video and claim controls from the building's FoodSupplyInfo, and turns drags, button clicks and
 * ad results into calls on the food supply service. Show subscribes to the supply, drag and ad
 * signals and Hide unsubscribes them, so the handlers only run while the panel is open. The supply
 * handlers redraw through Init, most of them only when the event's building is the current one.
 * Init must be given a building before the buttons or the drag handlers run, because they read
 * _currentBuilding without a null check. PushProduct updates the building's info locally before
 * the server answers, and Update counts down from whichever time-off field the status selects.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.Engine.UI.Views.FoodSupply;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.FoodSupply
{
	public class FoodSupplyPanelView : UIPanelView
	{
		[Inject]
		public IPlayerProfile jPlayerProfile { get; set; }
		[Inject]
		public IAdsWrapper jAdsWrapper { get; set; }
		[Inject]
		public global::Assets.Scripts.Engine.UI.Views.Popups.IPopupManager jPopupManager { get; set; }
		/// <summary>
		/// Receives pushes, claims and video fills; the supply signals injected below lead back
		/// into Init when their building is the one shown.
		/// </summary>
		[Inject]
		public IFoodSupplyService jSupplyFoodInfoContainer { get; set; }
		[Inject]
		public global::Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api.IDebug jDebug { get; set; }

		[Inject]
		public IGameManager jGameManager { get; set; }

		[Inject]
		public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings { get; set; }

		[Inject]
		public IServerTime jServerTime { get; set; }
		[Inject]
		public Assets.LanraRa.UtilitesEngine.ITimerManager jTimerManager { get; set; }
		[Inject]
		public SignalOnSupplyReadyForReward jSignalOnSupplyReadyForReward { get; set; }

		[Inject]
		public SignalOnSupplyProductPushed jSignalOnSupplyProductPushed { get; set; }

		[Inject]
		public SignalOnSupplyRewardClaimed jSignalOnSupplyRewardClaimed { get; set; }

		[Inject]
		public StartSpendedProductsAnimationSignal jStartSpendedProductsAnimationSignal { get; set; }

		[Inject]
		public StartUIObjectOverlayAnimationSignal jStartUiObjectOverlayAnimationSignal { get; set; }

		[Inject]
		public SignalOnSupplyVideoFilled jSignalOnSupplyVideoFilled { get; set; }

		/// <summary>
		/// Moves from enabled or disabled to watching in OnWatchAdButtonClick and to watched in
		/// VideoWatchedCallback; only the enabled state lets a click start a video.
		/// </summary>
		public VideoStatus VideoStatus { get; private set; }

		[SerializeField]
		private GameObject _fadeInOnClickPanel;
		[SerializeField]
		private List<Image> _itemsToFadeWhileAoeChanging;
		[SerializeField]
		private List<TextMeshProUGUI> _textItemsToFadeWhileAoeChanging;
		/// <summary>
		/// Alpha written to every listed image and text while the area-of-effect toggles are being
		/// switched.
		/// </summary>
		[SerializeField]
		private float _fadedAlphaColour;
		/// <summary>
		/// Seconds after the last toggle click before FadeInItems runs.
		/// </summary>
		[SerializeField]
		private float _returnFadeTime;
		[SerializeField]
		private GameObject LoaderImage;
		[SerializeField]
		private GameObject RewardLayout;
		[SerializeField]
		private List<DraggableSupplyFoodItem> _supplyFoodItems;
		[SerializeField]
		private TextMeshProUGUI _rewardLabel;
		[SerializeField]
		private TextMeshProUGUI _timeLabel;
		[SerializeField]
		private Button _watchVideoButton;
		[SerializeField]
		private Button _claimButton;
		[SerializeField]
		private GameObject _timerLayout;
		[SerializeField]
		SupplyFoodAoeLayoutPanelView _supplyFoodAoeLayoutPanelView;
		[SerializeField]
		private DragReceiver _dragReceiver;
		[SerializeField]
		private Image _dragReceiverImage;
		/// <summary>
		/// Hint that ShowNeedResidentialBuilding turns on and then off again when there are no
		/// covered buildings.
		/// </summary>
		[SerializeField, Tooltip("Предложение подключить жилое здание")]
		private GameObject _needResidentialBuilding;
		/// <summary>
		/// Seconds the residential hint stays visible.
		/// </summary>
		[SerializeField, Range(1, 10)]
		private float _needResidentialsHintTime = 2;
		[SerializeField]
		private GameObject _supplyInfoPanel;

		public List<DraggableSupplyFoodItem> SupplyFoodItems
		{
			get
			{
				return _supplyFoodItems;
			}
		}

		public SupplyFoodAoeLayoutPanelView SupplyFoodAoeLayoutPanelView
		{
			get
			{
				return _supplyFoodAoeLayoutPanelView;
			}
		}

		/// <summary>
		/// Set by Init and read by nearly every handler; null until the first Init, which Update
		/// and SetAttentionState check for.
		/// </summary>
		ISupplyFoodMapBuilding _currentBuilding;
		/// <summary>
		/// Pending timeout that fades items back in; it is replaced on each toggle click so
		/// repeated clicks restart the delay.
		/// </summary>
		Assets.LanraRa.UtilitesEngine.ITimer _switchAoeTimer;
		/// <summary>
		/// Running hint coroutine, kept so a later drag, a new hint or Hide can stop it and hide
		/// the hint at once.
		/// </summary>
		Coroutine _hideNeedResidentialBuildings;
		/// <summary>
		/// Starts at a value the countdown is not expected to reach, so the first Update after Init
		/// writes the label.
		/// </summary>
		int _cachedTimerValue = -9999;

		public override void Show()
		{
			base.Show();

			// Does nothing on the first Show if Init has not yet set a building.
			SetAttentionState(true);

			AddListeners();

			// If no ad is ready, a video is requested now; VideoEnabledCallback then updates the
			// status when the ads wrapper reports back.
			VideoStatus = jAdsWrapper.IsVideoAdAvailable ? VideoStatus.VideoEnabled : VideoStatus.VideoDisabled;
			if (VideoStatus == VideoStatus.VideoDisabled)
			{
				jAdsWrapper.RequestEnabledVideo();
			}

			// Clears any fade left from toggle clicks made while the panel was last open.
			FadeInItems();
		}

		public override void Hide()
		{
			// Stops the hint coroutine and hides the hint, which would otherwise stay visible
			// after the panel closes.
			CancelHideNeedResidentialBuilding();

			base.Hide();

			SetAttentionState(false);

			RemoveListeners();
		}

		/// <summary>
		/// On success, spends one ad from the profile's count for this panel, hides the button once
		/// the count reaches zero, and asks the service to fill the slots; the service's
		/// video-filled signal then redraws through OnSupplyFilledByVideo. On failure, the status
		/// is worked out again and a new video is requested if none is ready.
		/// </summary>
		void VideoWatchedCallback(bool result)
		{
			if (result)
			{
				jPlayerProfile.AdData[AdTypePanel.FillFoodSupply].AvailableAdsCount -= 1;
				if (jPlayerProfile.AdData[AdTypePanel.FillFoodSupply].AvailableAdsCount <= 0)
				{
					_watchVideoButton.gameObject.SetActive(false);
				}

				VideoStatus = VideoStatus.VideoVatched;
				jSupplyFoodInfoContainer.FillItemsByVideo(_currentBuilding.MapID);
			}
			else
			{
				VideoStatus = jAdsWrapper.IsVideoAdAvailable ? VideoStatus.VideoEnabled : VideoStatus.VideoDisabled;
				if (VideoStatus == VideoStatus.VideoDisabled)
				{
					jAdsWrapper.RequestEnabledVideo();
				}
			}
		}

		private void SetAttentionState(bool state)
		{
			if (this._currentBuilding == null)
				return;
			// Looks up the building's view on its sector map by map id; the cast assumes that
			// object is a FoodSupplyMapObjectView.
			FoodSupplyMapObjectView mapObj = jGameManager.GetMapView(_currentBuilding.SectorId).GetMapObjectById(_currentBuilding.MapID) as FoodSupplyMapObjectView;
			mapObj.SetAttentionState(state);
		}

		void VideoEnabledCallback(bool result)
		{
			VideoStatus = jAdsWrapper.IsVideoAdAvailable ? VideoStatus.VideoEnabled : VideoStatus.VideoDisabled;
			jDebug.Log("VIDEO: video enabled callback: " + VideoStatus);
		}

		void AddListeners()
		{
			jSignalOnSupplyProductPushed.AddListener(OnSupplyProductPushed);
			jSignalOnSupplyRewardClaimed.AddListener(OnSupplyProductRewardClaimed);
			_dragReceiver.jSignalOnDragObjectPutted.AddListener(ObjectReceived);
			_dragReceiver.jSignalOnDragObjectEnter.AddListener(DragObjectEnterMapView);
			_dragReceiver.jSignalOnGameObjectExit.AddListener(DragObjectExit);
			jSignalOnSupplyReadyForReward.AddListener(OnSupplyReadyForReward);
			jSignalOnSupplyVideoFilled.AddListener(OnSupplyFilledByVideo);
			jAdsWrapper.VideoVatched.AddListener(VideoWatchedCallback);
			jAdsWrapper.VideoEnabled.AddListener(VideoEnabledCallback);
		}

		void OnSupplyReadyForReward()
		{
			if (!Visible)
				return;
			// Redraws without comparing map ids, so any building that becomes ready refreshes the
			// current one while the panel is visible.
			Init(_currentBuilding as ISupplyFoodMapBuilding);
		}

		void OnSupplyProductRewardClaimed(ISupplyFoodMapBuilding building)
		{
			if (!Visible)
				return;

			if (building.MapID == _currentBuilding.MapID)
			{
				Init(_currentBuilding as ISupplyFoodMapBuilding);
			}
		}

		void RemoveListeners()
		{
			jSignalOnSupplyProductPushed.RemoveListener(OnSupplyProductPushed);
			jSignalOnSupplyRewardClaimed.RemoveListener(OnSupplyProductRewardClaimed);
			_dragReceiver.jSignalOnDragObjectPutted.RemoveListener(ObjectReceived);
			_dragReceiver.jSignalOnDragObjectEnter.RemoveListener(DragObjectEnterMapView);
			_dragReceiver.jSignalOnGameObjectExit.RemoveListener(DragObjectExit);
			jSignalOnSupplyReadyForReward.RemoveListener(OnSupplyReadyForReward);
			jSignalOnSupplyVideoFilled.RemoveListener(OnSupplyFilledByVideo);
			jAdsWrapper.VideoVatched.RemoveListener(VideoWatchedCallback);
			jAdsWrapper.VideoEnabled.RemoveListener(VideoEnabledCallback);
		}

		void OnSupplyFilledByVideo(ISupplyFoodMapBuilding building)
		{
			if (!Visible)
				return;

			if (building.MapID == _currentBuilding.MapID)
			{
				Init(_currentBuilding as ISupplyFoodMapBuilding);
			}
		}

		public void Init(ISupplyFoodMapBuilding building)
		{
			// Removing the listener before adding it keeps exactly one subscription however many
			// times Init runs.
			_supplyFoodAoeLayoutPanelView.SignalOnAnyToogleClicked.RemoveListener(OnAnyAoeButtonClicked);
			_supplyFoodAoeLayoutPanelView.SetModel(building);
			_supplyFoodAoeLayoutPanelView.SignalOnAnyToogleClicked.AddListener(OnAnyAoeButtonClicked);

			_currentBuilding = building;
			ISupplyFoodInfo supplyFoodInfo = building.FoodSupplyInfo;

			// Re-enables the button that OnWatchAdButtonClick disables, so each redraw allows
			// another click.
			_watchVideoButton.interactable = true;

			switch (supplyFoodInfo.Status)
			{
				case SupplyFoodInfoStatus.Standby:
					LoaderImage.SetActive(false);

					RewardLayout.SetActive(true);

					_claimButton.gameObject.SetActive(false);

					_timerLayout.gameObject.SetActive(false);

					bool isVideoEnabledWithItems = false;
					// Standby shows the watch button only if an ad is ready, the slot list is
					// non-empty and the profile still has ads for this panel; for example a count
					// of 1 with 3 slots and a ready ad shows it, and a count of 0 hides it.
					isVideoEnabledWithItems = (jAdsWrapper.IsVideoAdAvailable && supplyFoodInfo.SupplyFoodSlotItems != null && supplyFoodInfo.SupplyFoodSlotItems.Count > 0);
					_watchVideoButton.gameObject.SetActive(jPlayerProfile.AdData[AdTypePanel.FillFoodSupply].AvailableAdsCount > 0 ? isVideoEnabledWithItems : false);
					break;
				case SupplyFoodInfoStatus.SupplyLaunched:
					LoaderImage.SetActive(false);

					RewardLayout.SetActive(true);

					_claimButton.gameObject.SetActive(false);

					_timerLayout.gameObject.SetActive(true);

					// True when at least one slot is not yet loaded; once every slot is loaded the
					// video button stays hidden while the supply runs.
					bool hasNoLoadedSlots = supplyFoodInfo.SupplyFoodSlotItems.Any(item => !item.IsLoaded);

					bool isVideoEnabledWithItems2 = false;
					isVideoEnabledWithItems2 = (jAdsWrapper.IsVideoAdAvailable && supplyFoodInfo.SupplyFoodSlotItems != null && supplyFoodInfo.SupplyFoodSlotItems.Count > 0);
					_watchVideoButton.gameObject.SetActive(hasNoLoadedSlots && jPlayerProfile.AdData[AdTypePanel.FillFoodSupply].AvailableAdsCount > 0 ? isVideoEnabledWithItems2 : false);
					break;
				case SupplyFoodInfoStatus.SupplyLaunched_NonVerificated:
					// While the server has not yet confirmed a push, the loader replaces the
					// reward layout and the timer counts down from NonVerificatedTimeOff.
					LoaderImage.SetActive(true);

					RewardLayout.SetActive(false);

					_claimButton.gameObject.SetActive(false);

					_timerLayout.gameObject.SetActive(true);

					bool hasNoLoadedSlots2 = supplyFoodInfo.SupplyFoodSlotItems.Any(item => !item.IsLoaded);

					bool isVideoEnabledWithItems3 = false;
					isVideoEnabledWithItems3 = (jAdsWrapper.IsVideoAdAvailable && supplyFoodInfo.SupplyFoodSlotItems != null && supplyFoodInfo.SupplyFoodSlotItems.Count > 0);
					_watchVideoButton.gameObject.SetActive(hasNoLoadedSlots2 && jPlayerProfile.AdData[AdTypePanel.FillFoodSupply].AvailableAdsCount > 0 ? isVideoEnabledWithItems3 : false);
					break;
				case SupplyFoodInfoStatus.ReadyToCollectReward:
					LoaderImage.SetActive(false);

					RewardLayout.SetActive(true);

					_claimButton.gameObject.SetActive(true);

					_timerLayout.gameObject.SetActive(false);

					_watchVideoButton.gameObject.SetActive(false);

					// Restores the claim button that OnClaimRewardButtonClick disabled, once the
					// building is again ready to claim.
					_claimButton.interactable = true;
					break;
			}

			//Items
			if (supplyFoodInfo.SupplyFoodSlotItems != null)
			{
				for (int i = 0; i < _supplyFoodItems.Count; i++)
				{
					// Slots past the info's item count, and every slot once the reward is ready,
					// are cleared instead of getting a product.
					if (i < supplyFoodInfo.SupplyFoodSlotItems.Count && supplyFoodInfo.Status != SupplyFoodInfoStatus.ReadyToCollectReward)
					{
						_supplyFoodItems[i].SetProduct(supplyFoodInfo.SupplyFoodSlotItems[i]);
						// Drag listeners are removed before being added so repeated Init calls
						// leave one subscription per item.
						_supplyFoodItems[i].OnDragStartedSignal.RemoveListener(OnDragStartedCallback);
						_supplyFoodItems[i].OnDragEndedSignal.RemoveListener(OnDragEndedCallback);
						_supplyFoodItems[i].OnDragStartedSignal.AddListener(OnDragStartedCallback);
						_supplyFoodItems[i].OnDragEndedSignal.AddListener(OnDragEndedCallback);
					}
					else
					{
						_supplyFoodItems[i].SetEmpty();
					}
				}

			}
			else
			{
				foreach (DraggableSupplyFoodItem item in _supplyFoodItems)
				{
					item.SetEmpty();
				}
			}

			// These run after the switch, so the reward layout and claim button end hidden
			// whatever the status.
			RewardLayout.SetActive(false);
			_claimButton.gameObject.SetActive(false);

			// The info panel is shown when either the video button or the timer is switched on by
			// the steps above.
			if (_watchVideoButton.gameObject.activeSelf || _timerLayout.activeSelf)
			{
				_supplyInfoPanel.SetActive(true);
			}
			else
			{
				_supplyInfoPanel.SetActive(false);
			}
		}

		bool IsDwellingBuildingAvailable()
		{
			// True when the building covers at least one other building; a null or empty list
			// blocks both pushing food and watching ads.
			return _currentBuilding.CoveredBuildings != null && _currentBuilding.CoveredBuildings.Count > 0;
		}

		void HideNeedResidentBuilding()
		{
			// Stops a running hint first so the hint's time starts again from zero instead of two
			// coroutines overlapping.
			CancelHideNeedResidentialBuilding();
			_hideNeedResidentialBuildings = StartCoroutine(ShowNeedResidentialBuilding());
		}

		void CancelHideNeedResidentialBuilding()
		{
			if (_hideNeedResidentialBuildings != null)
			{
				StopCoroutine(_hideNeedResidentialBuildings);
				_hideNeedResidentialBuildings = null;
				_needResidentialBuilding.SetActive(false);
			}
		}

		IEnumerator ShowNeedResidentialBuilding()
		{
			_needResidentialBuilding.SetActive(true);
			// Hint time is scaled game time, since WaitForSeconds is used.
			yield return new WaitForSeconds(_needResidentialsHintTime);
			_needResidentialBuilding.SetActive(false);
		}

		void Update()
		{
			if (_currentBuilding == null)
			{
				return;
			}

			// Runs each frame; statuses other than the two launched ones leave leftSeconds at 0.
			long serverUtc = jServerTime.CurrentUTC;
			int leftSeconds = 0;

			switch (_currentBuilding.FoodSupplyInfo.Status)
			{
				case SupplyFoodInfoStatus.SupplyLaunched:
					// For example TimeOff 1000 and server time 940 give 60 seconds left.
					leftSeconds = Convert.ToInt32(_currentBuilding.FoodSupplyInfo.TimeOff - serverUtc);
					break;
				case SupplyFoodInfoStatus.SupplyLaunched_NonVerificated:
					leftSeconds = Convert.ToInt32(_currentBuilding.FoodSupplyInfo.NonVerificatedTimeOff - serverUtc);
					break;
			}

			// The label text is only rebuilt when the whole-second value changes, so about once a
			// second instead of every frame.
			if (leftSeconds != _cachedTimerValue)
			{
				_cachedTimerValue = leftSeconds;
				_timeLabel.text = UiUtilities.GetFormattedTimeFromSeconds_H_M_S(_cachedTimerValue);
			}
		}

		public void OnClaimRewardButtonClick()
		{
			ISupplyFoodInfo supplyFoodInfo = _currentBuilding.FoodSupplyInfo;
			if (supplyFoodInfo.Status == SupplyFoodInfoStatus.ReadyToCollectReward)
			{
				// Disabled until Init sees ReadyToCollectReward again, which stops repeated claims
				// while the request is pending.
				_claimButton.interactable = false;
				jSupplyFoodInfoContainer.ClaimSupplyReward(_currentBuilding.MapID);
			}
		}

		public void OnWatchAdButtonClick()
		{
			// Without covered buildings the residential hint is shown and no ad is started.
			if (!IsDwellingBuildingAvailable())
			{
				HideNeedResidentBuilding();
				return;
			}

			//watch video
			_watchVideoButton.interactable = false;
			if (VideoStatus == VideoStatus.VideoEnabled)
			{
				jAdsWrapper.ShowVideo();
				VideoStatus = VideoStatus.VideoVatching;
			}
		}

		void OnSupplyProductPushed(ISupplyFoodMapBuilding building)
		{
			if (!Visible)
				return;

			if (building.MapID == _currentBuilding.MapID)
			{
				Init(_currentBuilding as ISupplyFoodMapBuilding);
			}
		}

		public void ObjectReceived(IDraggableItem receivedObject, DragReceiver sender)
		{
			// Drops that are not supply food items are ignored.
			DraggableSupplyFoodItem draggableObject = receivedObject as DraggableSupplyFoodItem;
			if (draggableObject == null)
				return;

			if (!IsDwellingBuildingAvailable())
			{
				HideNeedResidentBuilding();
				return;
			}

			//Check slotted product count
			int currentProductCount = jPlayerProfile.PlayerResources.GetProductCount(draggableObject.SupplyFoodSlotItem.ProductID);
			var productsPrice = new Dictionary<Id<Product>, int>(){{draggableObject.SupplyFoodSlotItem.ProductID, draggableObject.SupplyFoodSlotItem.ProductsCount}};

			if (currentProductCount < draggableObject.SupplyFoodSlotItem.ProductsCount)
			{
				Price price = new Price(){
					PriceType = PriceType.OnlyResources,
					ProductsPrice = productsPrice
				};

				jPopupManager.Show(new NotEnoughResourcesPopupSettings(price), (success) =>
				{
					if (success == PopupResult.Ok)
					{
						PushProduct(draggableObject, productsPrice);
					}
				});
			}
			else
			{
				PushProduct(draggableObject, productsPrice);
			}
		}

		public void PushProduct(DraggableSupplyFoodItem draggableSupplyFoodItem, Dictionary<Id<Product>, int> productsPrice)
		{
			// Marks the slot as loaded and takes the products from the player at once, before the
			// service call, so the redraw below already shows the spend.
			draggableSupplyFoodItem.SupplyFoodSlotItem.IsLoaded = true;
			jPlayerProfile.PlayerResources.RemoveProduct(draggableSupplyFoodItem.SupplyFoodSlotItem.ProductID, draggableSupplyFoodItem.SupplyFoodSlotItem.ProductsCount);

			// Converts the building's world position to screen space so the spent products
			// animation starts at the building.
			jStartSpendedProductsAnimationSignal.Dispatch(Camera.main.WorldToScreenPoint(jGameManager.GetMapView(_currentBuilding.SectorId).GetMapObjectById(_currentBuilding.MapID).transform.position), productsPrice);

			jSupplyFoodInfoContainer.PushProduct(draggableSupplyFoodItem.CurrentSlotID, _currentBuilding.MapID);

			var foodInfo = _currentBuilding.FoodSupplyInfo;
			// Each slot adds an equal share of the full supply time; for example
			// MaxSupplyTimerValue 3600 with 4 slots adds 900 seconds.
			var toAdd = _currentBuilding.MaxSupplyTimerValue / (float)foodInfo.SupplyFoodSlotItems.Count;

			// A supply already running extends from its confirmed TimeOff, for example 1000 plus
			// 900 gives 1900; otherwise the time runs from the current server time.
			if (foodInfo.Status == SupplyFoodInfoStatus.SupplyLaunched_NonVerificated || foodInfo.Status == SupplyFoodInfoStatus.SupplyLaunched)
			{
				foodInfo.NonVerificatedTimeOff = foodInfo.TimeOff + Mathf.RoundToInt(toAdd);
			}
			else
			{
				foodInfo.NonVerificatedTimeOff = jServerTime.CurrentUTC + Mathf.RoundToInt(toAdd);
			}

			// Setting the unconfirmed status makes Update count down from NonVerificatedTimeOff
			// and makes Init show the loader.
			foodInfo.Status = SupplyFoodInfoStatus.SupplyLaunched_NonVerificated;

			Init(_currentBuilding as ISupplyFoodMapBuilding);
		}

		void DragObjectEnterMapView(IDraggableItem receivedObject, DragReceiver sender)
		{
			// Entering or leaving the drop area hides any residential hint still showing.
			CancelHideNeedResidentialBuilding();
			HighlightBuilding();
		}

		void DragObjectExit(IDraggableItem receivedObject, DragReceiver sender)
		{
			CancelHideNeedResidentialBuilding();
			RemoveBuildingHighlight();
		}

		public void HighlightBuilding()
		{
			// Colors the building's ColorHighlightComponent with the shared drag colors before
			// switching it on.
			var mapObj = jGameManager.GetMapView(_currentBuilding.SectorId).GetMapObjectById(_currentBuilding.MapID);
			var renderer = mapObj.GetCachedComponent<global::Assets.Scripts.Engine.BuildingSystem.MapObjects.Components.ColorHighlightComponent>();
			renderer.HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingProductDragColor.MainColor);
			renderer.HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingProductDragColor.OutlineColor);
			renderer.SetHighlighting();
		}

		public void RemoveBuildingHighlight()
		{
			// Hands highlighting to the SupplyFoodHighlightComponent of the same map object
			// instead of the drag colors; the cast assumes a FoodSupplyMapObjectView.
			FoodSupplyMapObjectView mapObj = jGameManager.GetMapView(_currentBuilding.SectorId).GetMapObjectById(_currentBuilding.MapID) as FoodSupplyMapObjectView;
			var renderer = mapObj.GetCachedComponent<SupplyFoodHighlightComponent>();
			renderer.SetHighlighting();
		}

		void OnDragStartedCallback()
		{
			// The drop area only intercepts pointer events while an item is being dragged, so at
			// other times it does not block clicks under it.
			_dragReceiverImage.raycastTarget = true;
		}

		void OnDragEndedCallback()
		{
			_dragReceiverImage.raycastTarget = false;
		}

		void OnAnyAoeButtonClicked()
		{
			// Each click fades at once and restarts the timeout, so items fade back in
			// _returnFadeTime seconds after the last click.
			FadeOutItems();
			if (_switchAoeTimer != null && _switchAoeTimer.IsEnabled)
			{
				_switchAoeTimer.CancelTimeout();
			}
			_switchAoeTimer = jTimerManager.SetTimeout(_returnFadeTime, FadeInItems);
		}

		public void FadeOutItems()
		{
			_fadeInOnClickPanel.SetActive(true);
			// Stops the buttons' animators while the faded alpha is applied; FadeInItems turns
			// them on again.
			_claimButton.animator.enabled = false;
			_watchVideoButton.animator.enabled = false;
			foreach (var item in _itemsToFadeWhileAoeChanging)
			{
				Color color = item.color;
				color.a = _fadedAlphaColour;
				item.color = color;
			}

			//text
			foreach (var item in _textItemsToFadeWhileAoeChanging)
			{
				Color color = item.color;
				color.a = _fadedAlphaColour;
				item.color = color;
			}
		}

		public void FadeInItems()
		{
			_fadeInOnClickPanel.SetActive(false);
			_claimButton.animator.enabled = true;
			_watchVideoButton.animator.enabled = true;
			// Cancels a pending timeout so a direct call, such as from Show, isn't followed by a
			// second run later.
			if (_switchAoeTimer != null && _switchAoeTimer.IsEnabled)
			{
				_switchAoeTimer.CancelTimeout();
			}
			foreach (var item in _itemsToFadeWhileAoeChanging)
			{
				Color color = item.color;
				color.a = 255f;
				item.color = color;
			}

			//text
			foreach (var item in _textItemsToFadeWhileAoeChanging)
			{
				Color color = item.color;
				color.a = 255f;
				item.color = color;
			}
		}
	}
}
