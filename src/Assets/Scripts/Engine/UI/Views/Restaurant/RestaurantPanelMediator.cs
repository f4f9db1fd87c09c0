/*
 * Mediates between the restaurant panel view and the restaurant model, the ad service and the
 * popup manager. OnRegister subscribes to signals and assigns every view callback before calling
 * InitHandlers. Play then flows from mode selection to opponent search, game start, ingredient and
 * AI updates driven by the view, and results. Player and opponent view data and scores are kept in
 * fields between these callbacks so the results screen can show them. Showing, hiding, replaying
 * and a confirmed close all rebuild the view through ResetView.
 */
using strange.extensions.signal.impl;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using Assets.LanraRa.SoundManager;

namespace Assets.Scripts.Engine.UI.Views.Restaurant
{
	public class SignalShowRestaurantPanel : Signal { }

	public class RestaurantPanelMediator : UIPanelMediator
	{
		[Inject] public SignalShowRestaurantPanel jSignalShowRestaurantPanel { get; set; }
		[Inject] public IRestaurant jRestaurant { get; set; }
		[Inject] public StartUIObjectOverlayFreeDestinationAnimationSignal jStartUIObjectOverlayFreeDestinationAnimationSignal { get; set; }
		[Inject] public IPlayerProfile jPlayerProfile { get; set; }
		[Inject] public IPopupManager jPopupManager { get; set; }
		[Inject] public new RestaurantPanelView View { get; set; }
		[Inject] public SignalOnSkipPriceChanged jSignalOnSkipPriceChanged { get; set; }
		[Inject] public IAdsWrapper jAdsWrapper { get; set; }
		[Inject] public AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data.SignalOnRestaurantConfigLoaded jSignalOnRestaurantConfigLoaded { get; set; }
		[Inject] public ISoundManager jSoundManager { get; set; }

		private PlayerViewData _playerViewData;
		private PlayerViewData _opponentViewData;
		private float _playerScore;
		private float _opponentScore;

		public override void OnRegister()
		{
			base.OnRegister();
			this.jSignalOnRestaurantConfigLoaded.AddListener(this.OnRestaurantConfigLoaded);
			// The show signal calls the view directly, and the mediator reacts afterwards through
			// OnShown.
			this.jSignalShowRestaurantPanel.AddListener(this.View.Show);
			this.jAdsWrapper.VideoVatched.AddListener(this.VideoWatchedCallback);
			this.jAdsWrapper.VideoEnabled.AddListener(this.VideoEnabledCallback);

			this.View.OnShown.AddListener(this.ViewShownHandler);
			this.View.OnHide.AddListener(this.ViewHideHandler);
			this.View.OnModeSelected = this.ViewModeSelectedHandler;
			this.View.OnWantSkipCooldown = this.ViewWantSkipCooldownHandler;
			this.View.OnVideoWatchClick = this.EnableAdVideoClick;
			this.View.OnWantStartGame = this.ViewWantStartGameHandler;
			this.View.OnWantReturnBet = this.ViewWantReturnBetHandler;
			this.View.OnWantAddIngredient = this.ViewWantAddIngredientHandler;
			this.View.OnGameDurationChanged = this.ViewGameDurationChangedHandler;
			this.View.OnWantPlayFlyAnimation = this.ViewWantPlayFlyAnimationHandler;
			this.View.OnGameFinished = this.ViewGameFinishedHandler;
			this.View.OnWantReplay = this.ViewWantReplayHandler;
			this.View.OnWantCollectReward = this.ViewWantCollectRewardHandler;
			this.View.OnCloseClicked = this.ViewCloseClickedHandler;

			// Called only after every delegate above has been assigned.
			this.View.InitHandlers();
		}


		public override void OnRemove()
		{
			base.OnRemove();
			// Removes the signal and ad listeners added in OnRegister, along with the OnShown and
			// OnHide listeners.
			this.jSignalOnRestaurantConfigLoaded.RemoveListener(this.OnRestaurantConfigLoaded);
			this.jSignalShowRestaurantPanel.RemoveListener(this.View.Show);
			this.jAdsWrapper.VideoVatched.RemoveListener(this.VideoWatchedCallback);
			this.jAdsWrapper.VideoEnabled.RemoveListener(this.VideoEnabledCallback);

			this.View.OnShown.RemoveListener(this.ViewShownHandler);
			this.View.OnHide.RemoveListener(this.ViewHideHandler);
		}

		public void OnRestaurantConfigLoaded(RestaurantConfig config)
		{
			this.View.OnRestaurantConfigLoaded(config);
		}

		private void ViewShownHandler(UIPanelView obj)
		{
			this.ResetView();
			this.CheckForAd();
		}

		private void ViewHideHandler(UIPanelView obj)
		{
			this.ResetView();
		}

		private void ViewModeSelectedHandler(RestaurantMode restaurantMode)
		{
			// Stores the chosen mode in the model first, because GameFindedHandler and the results
			// step later read the reward from jRestaurant.RestaurantMode.
			this.jRestaurant.RestaurantMode = restaurantMode;

			// The search view opens only after the player's view data arrives, and the game search
			// starts from inside that callback, so opponent data always follows player data.
			jRestaurant.InitPlayerViewData(data =>
			{
				this._playerViewData = data;
				View.GoOpponentSearching(restaurantMode.Bet, _playerViewData);

				jRestaurant.FindGame(this.GameFindedHandler);
			});
		}

		private void ViewWantSkipCooldownHandler(System.Action onSkipped)
		{
			this.jRestaurant.SkipCooldown(onSkipped);
		}

		private void EnableAdVideoClick()
		{
			if (this.jAdsWrapper.IsVideoAdAvailable)
			{
				this.jAdsWrapper.ShowVideo();
			}
		}

		private void VideoWatchedCallback(bool result)
		{
			if (result)
			{
				// A successful view spends one RestaurantPlay ad allowance before energy is
				// granted. A failed view re-checks ad availability instead.
				this.jPlayerProfile.AdData[AdTypePanel.RestaurantPlay].AvailableAdsCount -= 1;

				this.jRestaurant.AddEnergyByVideo();
				this.SetVideoButtonStatus();
			}
			else
			{
				this.CheckForAd();
			}
		}

		private void VideoEnabledCallback(bool result)
		{
			this.SetVideoButtonStatus();
		}

		private void CheckForAd()
		{
			// Requests a video when none is ready. The button state set just below may then stay
			// off until VideoEnabled fires and refreshes it.
			if (!this.jAdsWrapper.IsVideoAdAvailable)
			{
				this.jAdsWrapper.RequestEnabledVideo();
			}
			this.SetVideoButtonStatus();
		}

		private void SetVideoButtonStatus()
		{
			var isVideoReady = false;
			isVideoReady = this.jAdsWrapper.IsVideoAdAvailable;

			// The button is on only when ads remain for RestaurantPlay and a video is ready; for
			// example, 2 ads left with no video ready keeps it off.
			View.SetVideoButtonStatus(this.jPlayerProfile.AdData[AdTypePanel.RestaurantPlay].AvailableAdsCount > 0
										&& isVideoReady);
		}

		private void GameFindedHandler()
		{
			jRestaurant.InitOpponentViewData(data =>
			{
				// The assignment stores the opponent data for the results screen while also
				// passing it to the view.
				View.UpdateOpponentSearching(this._opponentViewData = data, jRestaurant.RestaurantMode.Reward);
			});
		}

		private void ViewWantStartGameHandler()
		{
			this.jRestaurant.StartGame(GameStartedHandler);
		}

		private void ViewWantReturnBetHandler()
		{
			this.jRestaurant.ReturnBet();
		}

		private void GameStartedHandler(float gameTime)
		{
			// Zeroed at game start, so the first score update counts its whole truncated value as
			// wins.
			this._playerScore = 0;
			View.GoGame(gameTime, jRestaurant.GetStartBurgers(), jRestaurant.GetStartOpponentBurger());
		}

		private void ViewWantAddIngredientHandler(int burgerId, IngredientType ingredientType)
		{
			// Passes the view's elapsed game time, together with callbacks the model uses to
			// report the added ingredient, the new player score and a replaced burger.
			jRestaurant.AddIngredient(burgerId, ingredientType, View.GameSubview.TimeSinceGameStarted, OnIngredientAdded, OnPlayerScoreChanged, OnBurgerChanged);
		}

		private void OnIngredientAdded(int burgerId)
		{
			View.UpdateReadinessViewFor(burgerId);
		}

		private void OnPlayerScoreChanged(float playerScore, int burgerId)
		{
			// Counts whole points gained by truncating both scores: going from 2.6 to 3.1 gives 3
			// - 2 = 1, while going from 2.1 to 2.9 gives 0.
			int winsAmount = (int)playerScore - (int)this._playerScore;
			View.UpdatePlayerScoreView(_playerScore = playerScore, winsAmount, burgerId);
		}

		private void ViewWantPlayFlyAnimationHandler(Vector3 start, RectTransform target, Sprite sprite, string text)
		{
			this.jStartUIObjectOverlayFreeDestinationAnimationSignal.Dispatch(start, target, sprite, text);
		}

		private void OnBurgerChanged(int burgerId, BurgerData burgerData)
		{
			View.ChangeBurgerWith(burgerId, burgerData);
		}

		private void ViewGameDurationChangedHandler(float gameDuration)
		{
			// Each duration change from the view advances the AI opponent, which reports back
			// through the readiness, burger and score callbacks.
			this.jRestaurant.UpdateAI(gameDuration, OnOpponentReadinessUpdated, OnOpponentBurgerChanged, OnOpponentScoreChanged);
		}

		private void OnOpponentReadinessUpdated()
		{
			this.View.UpdateOpponentReadinessView();
		}

		private void OnOpponentBurgerChanged(BurgerData burgerData)
		{
			this.View.ChangeOpponentBurger(burgerData);
		}

		private void OnOpponentScoreChanged(float score)
		{
			this.View.UpdateOpponentScoreView(this._opponentScore = score);
		}

		private void ViewGameFinishedHandler()
		{
			jRestaurant.FinishGame(this.OnServerFinished);

			// Ties on whole points go to the player: 4.2 against 4.9 both truncate to 4, so the
			// player's score becomes 5.2 before results are shown.
			if ((int)_playerScore == (int)_opponentScore)
			{
				_playerScore++;
			}
			// Results are shown right after FinishGame is requested, not from its callback.
			this.View.GoResults(jRestaurant.RestaurantMode.Reward, _playerScore, _opponentScore, _playerViewData, _opponentViewData);
		}

		private void OnServerFinished(bool isWin)
		{

		}

		private void ViewWantReplayHandler()
		{
			this.ResetView();
		}

		private void ViewWantCollectRewardHandler()
		{
			this.jRestaurant.CollectReward();
		}

		private void ViewCloseClickedHandler()
		{
			var settings = new ConfirmPopupSettings()
			{
				Title = Singleton<LocalizationMLS>.Instance.GetText("BUYPOPUP_LABEL_CONFIRM", false),
				Message = Singleton<LocalizationMLS>.Instance.GetText("RESTAURANT_LEAVE_GAME", false)
			};

			this.jPopupManager.Show(settings, result =>
			{
				if (result == PopupResult.Ok)
				{
					this.ResetView();

					// On a confirmed leave, the first track of the first background playlist is
					// replaced with the city music clip before playback restarts, so that playlist
					// and that track must exist.
					if (jSoundManager.LoadMusic("CityMusic") is var clip && clip != null)
					{
						jSoundManager.BackgroundMusicPlaylists[0].Playlist[0] = clip;
						jSoundManager.StartPlayBackgroundMusic();
					}
				}
			});
		}

		private void ResetView()
		{
			// Passes the modes, profile, popup manager, model and skip-price signal that the view
			// uses to rebuild itself.
			this.View.ResetView(this.jRestaurant.RestaurantModes, this.jPlayerProfile, this.jPopupManager, jRestaurant, jSignalOnSkipPriceChanged);
		}
	}
}
