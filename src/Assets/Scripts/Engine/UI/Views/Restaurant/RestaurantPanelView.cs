/*
 * Runs the restaurant burger match screen through four subviews: mode choice, opponent search, the
 * game itself and results. The public Action fields are delegates that an outside controller
 * replaces. InitHandlers copies them into the subviews, so it must run after those assignments.
 * ResetView, GoOpponentSearching, GoGame and GoResults switch the visible subview in that order,
 * and the Update and Change methods pass in-game changes to the game subview. GoGame also puts
 * restaurant music into the sound manager's first playlist.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Restaurant.Subviews;
using Facebook.Unity;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Restaurant
{
    public class RestaurantPanelView : UIPanelView
    {
        /// <summary>
        /// Each event starts as an empty lambda, so raising it before a handler is assigned does
        /// nothing; OnVideoWatchClick has no initializer and stays null until it is assigned.
        /// </summary>
        public System.Action<RestaurantMode> OnModeSelected = (m) => { };
        public System.Action<System.Action> OnWantSkipCooldown = (a) => { };
        public System.Action OnWantStartGame = () => { };
        public System.Action OnWantReturnBet = () => { };
        public System.Action<int, IngredientType> OnWantAddIngredient = (burgerId, ingredientType) => { };
        public System.Action OnVideoWatchClick;
        public System.Action<float> OnGameDurationChanged = (gameDuration) => { };
        public System.Action<Vector3, RectTransform, Sprite, string> OnWantPlayFlyAnimation= (v, r, i, s) => { };
        public System.Action OnGameFinished =() => { };
        public System.Action OnWantReplay = () => { };
        public System.Action OnWantCollectReward = () => { };
        public System.Action OnCloseClicked = () => { };

        [SerializeField] private ChooseModeSubview _chooseModeSubview;
        [SerializeField] private OpponentSearchingSubview _opponentSearchingSubview;
        [SerializeField] private GameSubview _gameSubview;
        [SerializeField] private ResultsSubview _resultsSubview;
        [SerializeField] private Button _watchVideoButton;

        [Inject] public ISoundManager jSoundManager { get; set; }
        [Inject] public SignalOnPlayerWinBurgers jSignalOnPlayerWinBurgers { get; set; }

        public GameSubview GameSubview => _gameSubview;

        public void OnCloseClick()
        {
            OnCloseClicked();
        }

        public void OnRestaurantConfigLoaded(RestaurantConfig restaurantConfig)
        {
            _gameSubview.OnRestaurantConfigLoaded(restaurantConfig);
        }

        /// <summary>
        /// Copies the delegate references as they are at call time, so reassigning one of this
        /// view's fields afterwards does not reach the subview that already holds the old delegate.
        /// </summary>
        public void InitHandlers()
        {
            _chooseModeSubview.OnModeSelected = OnModeSelected;
            _chooseModeSubview.OnWantSkipCooldown = OnWantSkipCooldown;
            _chooseModeSubview.OnVideoWatchClick = OnVideoWatchClick;

            _opponentSearchingSubview.OnWantStartGame = OnWantStartGame;
            _opponentSearchingSubview.OnWantReturnBet = OnWantReturnBet;

            _gameSubview.OnGameDurationChanged = OnGameDurationChanged;
            _gameSubview.OnWantAddIngredient = OnWantAddIngredient;
            _gameSubview.OnWantPlayFlyAnimation = OnWantPlayFlyAnimation;
            _gameSubview.OnGameFinished = OnGameFinished;

            _resultsSubview.OnWantReplay = OnWantReplay;
            _resultsSubview.OnWantCollectReward = OnWantCollectReward;
        }

        /// <summary>
        /// Returns to the first stage: loads the modes and dependencies into the choose-mode
        /// subview, then shows only that subview and hides the other three.
        /// </summary>
        public void ResetView(List<RestaurantMode> restaurantModes, IPlayerProfile playerProfile, IPopupManager popupManager,
            IRestaurant restaurant, SignalOnSkipPriceChanged signalOnSkipPriceChanged)
        {
            _chooseModeSubview.Set(restaurantModes, playerProfile, popupManager, restaurant, signalOnSkipPriceChanged);
            _chooseModeSubview.gameObject.SetActive(true);
            _opponentSearchingSubview.gameObject.SetActive(false);
            _gameSubview.gameObject.SetActive(false);
            _resultsSubview.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets the search subview with the bet and the player data before showing it; only the
        /// choose-mode subview is hidden here, since it is the one visible at this stage.
        /// </summary>
        public void GoOpponentSearching(int restaurantModeBet, PlayerViewData playerViewData)
        {
            _opponentSearchingSubview.ResetView(restaurantModeBet, playerViewData);
            _chooseModeSubview.gameObject.SetActive(false);
            _opponentSearchingSubview.gameObject.SetActive(true);
        }

        public void UpdateOpponentSearching(PlayerViewData opponentViewData, int restaurantModeReward)
        {
            _opponentSearchingSubview.UpdateView(opponentViewData, restaurantModeReward);
        }

        /// <summary>
        /// The game subview is activated before StartGame is called on it. If LoadMusic returns
        /// null, the current background music is left playing unchanged.
        /// </summary>
        public void GoGame(float gameTime, List<BurgerData> startBurgers, BurgerData opponentStartBurger)
        {
            _opponentSearchingSubview.gameObject.SetActive(false);
            _gameSubview.gameObject.SetActive(true);
            _gameSubview.StartGame(gameTime, startBurgers, opponentStartBurger);
            var restaurantMusicClip = jSoundManager.LoadMusic("RestaurantMusic");
            if (restaurantMusicClip != null)
            {
                // Overwrites entry 0 of playlist 0 in place; nothing here restores the clip it
                // replaces.
                jSoundManager.BackgroundMusicPlaylists[0].Playlist[0] = restaurantMusicClip;
                jSoundManager.StartPlayBackgroundMusic();
            }
        }

        public void UpdateReadinessViewFor(int burgerId)
        {
            _gameSubview.UpdateReadinessViewFor(burgerId);
        }

        public void UpdatePlayerScoreView(float playerScore, int deltaScore, int burgerId)
        {
            _gameSubview.UpdatePlayerScoreView(playerScore, deltaScore, burgerId);
        }

        public void ChangeBurgerWith(int burgerId, BurgerData burgerData)
        {
            _gameSubview.ChangeBurgerWith(burgerId, burgerData);
        }

        public void UpdateOpponentReadinessView()
        {
            _gameSubview.UpdateOpponentReadinessView();
        }

        public void ChangeOpponentBurger(BurgerData burgerData)
        {
            _gameSubview.ChangeOpponentBurger(burgerData);
        }

        public void UpdateOpponentScoreView(float score)
        {
            _gameSubview.UpdateOpponentScoreView(score);
        }

        /// <summary>
        /// Pushes the final scores with a delta of 0 and burger id 0. A win needs a strictly higher
        /// score, so with 12 against 12 no win signal is sent and false goes to the animation. The
        /// results subview is shown only in the animation's completion callback, and the game
        /// subview stays active under it.
        /// </summary>
        public void GoResults(int reward, float playerScore, float opponentScore, PlayerViewData playerViewData, PlayerViewData opponentViewData)
        {
            _gameSubview.UpdatePlayerScoreView(playerScore, 0, 0);
            _gameSubview.UpdateOpponentScoreView(opponentScore);
            if (playerScore > opponentScore)
            {
                jSignalOnPlayerWinBurgers.Dispatch();
            }
            _gameSubview.ShowResultAnimation(playerScore > opponentScore, () =>
            {
                _resultsSubview.gameObject.SetActive(true);
                _resultsSubview.GoResults(reward, playerScore, opponentScore, playerViewData, opponentViewData);
            });
        }

        /// <summary>
        /// Changes whether the button can be clicked, not whether it is visible.
        /// </summary>
        public void SetVideoButtonStatus(bool isButtonActive)
        {
           _watchVideoButton.interactable = isButtonActive;
        }
    }
}
