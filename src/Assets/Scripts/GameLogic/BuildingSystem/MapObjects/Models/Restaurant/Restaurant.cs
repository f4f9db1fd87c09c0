/*
 * Runs one burger-building race against a server-supplied opponent. RestaurantConfig and
 * RestaurantMode are set first. FindGame then fetches a RestaurantGame and takes the bet, and
 * StartGame resets per-match state and builds the opponent's burger list. During the match
 * AddIngredient handles player input and UpdateAI is called with elapsed time. FinishGame and
 * CollectReward end the match. Player burgers are the shared RestaurantGame.BurgerDatas entries
 * tracked in _usedBurgers, and every placed ingredient is logged in _usedIngredients for the
 * server.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.SoundManager;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant
{
    public class Restaurant : IRestaurant
    {


		// --------------- private data ---------------

		private readonly List<BurgerData> _usedBurgers = new List<BurgerData>();
	    /// <summary>
	    /// Rebuilt in StartGame from Clone() of each game burger; UpdateAI advances readiness only
	    /// on these entries, not on BurgerDatas.
	    /// </summary>
	    private readonly List<BurgerData> _opponentBurgers = new List<BurgerData>();
	    /// <summary>
	    /// Log of every ingredient the player places, holding type, burger id and time; FinishGame
	    /// sends it whole. The 50 only presizes capacity.
	    /// </summary>
	    private readonly List<IngredientData> _usedIngredients = new List<IngredientData>(50); 
		private RestaurantConfig _restaurantConfig;
		private RestaurantMode _restaurantMode;
        private RestaurantGame _restaurantGame;
	    private PlayerViewData _playerViewData;
	    private PlayerViewData _opponentViewData;
	    private float _playerScore;
	    private float _opponentScore;
	    /// <summary>
	    /// Position in _opponentBurgers of the burger the AI is currently on.
	    /// </summary>
	    private int _opponentBurgerIndex;
	    /// <summary>
	    /// Ingredients already applied to that burger, so UpdateAI increments only by the
	    /// difference.
	    /// </summary>
	    private int _opponentReadyIngredients;

		// --------------- injections ---------------

		[Inject]
		public ISoundManager jSoundManager { get; set; }

		[Inject]
		public IServerCommunicator jServerCommunicator { get; set; }

		[Inject]
		public IPlayerProfile jPlayerProfile { get; set; }

		[Inject(SocialNetworkCommunicatorTypes.Secondary)]
		public ISocialNetworkCommunicator jFacebookSocialNetworkCommunicator { get; set; }

		// --------------- IRestaurant ---------------

		List<RestaurantMode> IRestaurant.RestaurantModes
		{
			// Reading this before RestaurantConfig is assigned throws NullReferenceException;
			// RestaurantConfigInited reports whether it is set.
			get { return _restaurantConfig.RestaurantModes; }
		}

		float IRestaurant.CooldownTime
		{
			get { return _restaurantConfig.CooldownTime; }
		}

		int IRestaurant.MaxEnergy
		{
			get { return _restaurantConfig.MaxEnergy; }
		}

		RestaurantConfig IRestaurant.RestaurantConfig
		{
			set { _restaurantConfig = value; }
		}

		bool IRestaurant.RestaurantConfigInited
		{
			get { return _restaurantConfig != null; }
		}

		RestaurantMode IRestaurant.RestaurantMode
		{
			get { return _restaurantMode; }
			set { _restaurantMode = value; }
		}

		float IRestaurant.GetCooldownSkipPrice(int energy)
		{
			// Energy is 1-based: energy 1 reads CooldownSkipPrices[0]. Energy 0, or energy above
			// the list length, throws ArgumentOutOfRangeException.
			return _restaurantConfig.CooldownSkipPrices[energy - 1];
		}

		void IRestaurant.SkipCooldown(Action onSkipped)
		{
			// The profile change and onSkipped run only inside the server callback, so nothing
			// changes locally until the server answers.
			jServerCommunicator.SkipRestaurantCooldown(() =>
			{
				jPlayerProfile.SkipBurgerCooldownByHardCurrency();
				onSkipped.Invoke();
			});
		}

		void IRestaurant.AddEnergyByVideo()
		{
			// The energy is credited locally only when the server callback runs.
			jServerCommunicator.AddEnergyByVideo(() => { jPlayerProfile.AddBurgerEnergyByVideo(); });
		}

        void IRestaurant.InitPlayerViewData(Action<PlayerViewData> onDataInited)
        {
	        // Defaults to the city name, with the shown level one above CurrentLevel, so
	        // CurrentLevel 4 displays as 5.
	        string playerName = jPlayerProfile.UserCity.CityName;
			string playerLevel = (jPlayerProfile.CurrentLevelData.CurrentLevel + 1).ToString();
	        Color playerColor = PlayerColors.GetRandomPlayerColor();
	        Texture2D playerAvatar = null;
			// An authenticated secondary social profile overrides the name and supplies the
			// avatar; otherwise the avatar stays null.
			if (jFacebookSocialNetworkCommunicator.ActiveProfile.authenticated)
			{
				playerAvatar = jFacebookSocialNetworkCommunicator.ActiveProfile.image;
				playerName = jFacebookSocialNetworkCommunicator.ActiveProfile.userName;
			}

	        _playerViewData = new PlayerViewData(playerName, playerLevel, playerAvatar, playerColor);
			onDataInited.Invoke(_playerViewData);
        }

		void IRestaurant.FindGame(Action onGameFinded)
		{
			// The bet is charged only after the server returns a game; ReturnBet adds the same
			// amount back.
			jServerCommunicator.GetRestaurantGame(_restaurantMode.Level, (RestaurantGame restaurantGame) =>
			{
				_restaurantGame = restaurantGame;
				jPlayerProfile.PlayerResources.BuySoftCurrency(_restaurantMode.Bet);
				onGameFinded.Invoke();
			});
		}

		void IRestaurant.InitOpponentViewData(Action<PlayerViewData> onDataInited)
		{
			string opponentName = _restaurantGame.Opponent.CityName;
			// Same display rule as the player: level "4" shows as "5".
			string opponentLevel = (int.Parse(_restaurantGame.Opponent.Level) + 1).ToString();
			Color opponentColor = PlayerColors.GetRandomPlayerColor();
			Texture2D opponentAvatar = null;

			_opponentViewData = new PlayerViewData(opponentName, opponentLevel, opponentAvatar, opponentColor);
			onDataInited.Invoke(_opponentViewData);
		}

		void IRestaurant.StartGame(Action<float> onGameStarted)
		{
			// Clears all per-match counters and lists so a second match on this instance starts
			// from zero.
			_playerScore = 0;
			_opponentScore = 0;
			_opponentBurgerIndex = 0;
			_opponentReadyIngredients = 0;

			_usedBurgers.Clear();
			_usedIngredients.Clear();

			_opponentBurgers.Clear();
			// Requires FindGame to have stored _restaurantGame first, or this throws
			// NullReferenceException.
			_opponentBurgers.AddRange(_restaurantGame.BurgerDatas.ConvertAll((BurgerData b) => b.Clone()));

			jServerCommunicator.StartRestaurantGame(_restaurantMode.Level, () =>
			{
				// Energy is spent, and the game time is handed back, only once the server confirms
				// the start.
				jPlayerProfile.DecrementBurgerEnergy();
				onGameStarted.Invoke(_restaurantConfig.GameTime);
			});
		}

		void IRestaurant.ReturnBet()
		{
			jPlayerProfile.PlayerResources.AddSoftCurrency(_restaurantMode.Bet);
		}

		List<BurgerData> IRestaurant.GetStartBurgers()
		{
			List<BurgerData> burgerDatas = new List<BurgerData>();
			// Takes the first three burgers, so BurgerDatas must hold at least three. Adding them
			// to _usedBurgers stops GetUnreadyBurger from handing them out again.
			for (int i = 0; i < 3; i++)
			{
				burgerDatas.Add(_restaurantGame.BurgerDatas[i]);
			}
			_usedBurgers.AddRange(burgerDatas);
			return burgerDatas;
		}

		BurgerData IRestaurant.GetStartOpponentBurger()
		{
			// Throws if StartGame has not filled the list or the game has no burgers.
			return _opponentBurgers[0];
		}

		protected string IngredientPlacedSound { get { return "ingredient_placed_02"; } }

		protected string GamburgerFinishedSound { get { return "gamburger_finished_03"; } }

		/// <summary>
		/// Advances the player's burger and logs the ingredient. When the burger completes, it adds
		/// its score and swaps in the next unused burger. Otherwise it only plays the placement
		/// sound.
		/// </summary>
		void IRestaurant.AddIngredient(int burgerId, IngredientType ingredientType, long time, Action<int> onIngredientAdded,
			Action<float, int> OnPlayerScoreChanged, Action<int, BurgerData> OnBurgerChanged)
		{
			// main burger logic
			BurgerData burgerData = _restaurantGame.BurgerDatas.Find((BurgerData b) => b.Id == burgerId);
			burgerData.IncrementReadyIngredients();
			onIngredientAdded.Invoke(burgerId);

			// server logic
			_usedIngredients.Add(new IngredientData((int) ingredientType, burgerId, time));

			// rest logic
			if (burgerData.IsBurgerReady)
			{
				// When LoadSfx returns null, playback is skipped without affecting scoring.
				AudioClip gamburgerFinishedSfx = jSoundManager.LoadSfx(GamburgerFinishedSound);
				if (gamburgerFinishedSfx != null)
				{
					jSoundManager.PlaySfx(gamburgerFinishedSfx);
				}

				// Score accumulates across burgers; the callback receives the running total, not
				// the increment.
				_playerScore += GetScoreFor(burgerData);
				OnPlayerScoreChanged.Invoke(_playerScore, burgerId);
				// Once every burger has been handed out, burger is null and the finished slot gets
				// no replacement.
				BurgerData burger = GetUnreadyBurger();
				if (burger != null)
				{
					OnBurgerChanged.Invoke(burgerId, burger);
				}
			}
			else
			{
				AudioClip ingredientPlacedSfx = jSoundManager.LoadSfx(IngredientPlacedSound);
				if (ingredientPlacedSfx != null)
				{
					jSoundManager.PlaySfx(ingredientPlacedSfx);
				}
			}
		}

		/// <summary>
		/// Returns the first BurgerDatas entry not yet in _usedBurgers and marks it used, so
		/// burgers go out in list order.
		/// </summary>
		private BurgerData GetUnreadyBurger()
		{
			foreach (var burgerData in _restaurantGame.BurgerDatas)
			{
				if (!_usedBurgers.Contains(burgerData))
				{
					_usedBurgers.Add(burgerData);
					return burgerData;
				}
			}
			return null;
		}

		private float GetScoreFor(BurgerData burgerData)
		{
			// Worked example: 3 ingredient types gives a count of 4. With IngredientValue 10 and a
			// multiplier of 1.5 under key "4", the score is 10*4*1.5 = 60. A missing key throws
			// KeyNotFoundException.
			int ingredientCount = burgerData.IngredientTypes.Count + 1;
			float multiplier = _restaurantConfig.MultiplierByBurgerTypeId[ingredientCount.ToString()];
			return _restaurantConfig.IngredientValue*ingredientCount*multiplier;
		}

		/// <summary>
		/// Derives the AI's position from total elapsed time on each call. The same duration yields
		/// the same state, and a long gap between calls catches up in one step.
		/// </summary>
		void IRestaurant.UpdateAI(float gameDuration, Action onReadinessUpdated, Action<BurgerData> onBurgerChanged, Action<float> OnOpponentScoreChanged)
		{
			int burgerIndex;
			int readyIngredients;
			CalculateOpponentValues(gameDuration, out burgerIndex, out readyIngredients);

			if (_opponentBurgerIndex != burgerIndex)
			{
				// Credits every burger finished since the last call, several if the AI skipped
				// ahead.
				for (int i = _opponentBurgerIndex; i < burgerIndex; i++)
				{
					_opponentScore += GetScoreFor(_opponentBurgers[i]);
				}

				OnOpponentScoreChanged.Invoke(_opponentScore);
				// Resets the applied count before switching so the new burger starts from zero
				// ingredients.
				_opponentReadyIngredients = 0;
				_opponentBurgerIndex = burgerIndex;
				onBurgerChanged.Invoke(_opponentBurgers[_opponentBurgerIndex]);
			}

			// Readiness only moves forward; a computed value at or below the stored count changes
			// nothing.
			if (readyIngredients > _opponentReadyIngredients)
			{
				int ingredientDif = readyIngredients - _opponentReadyIngredients;
				_opponentReadyIngredients = readyIngredients;
				for (int i = 0; i < ingredientDif; i++)
				{
					_opponentBurgers[_opponentBurgerIndex].IncrementReadyIngredients();
				}
				onReadinessUpdated.Invoke();
			}
		}

		/// <summary>
		/// Treats the opponent burgers as back-to-back time windows, each lasting the AI time for
		/// that burger's size. The burger whose window contains gameDuration is current. Past every
		/// window but the last, the last burger is chosen and fromTime is its start.
		/// </summary>
		private void CalculateOpponentValues(float gameDuration, out int burgerIndex, out int readyIngredients)
		{
			float fromTime = 0;
			burgerIndex = _opponentBurgers.Count - 1;
			for (int i = 0; i < _opponentBurgers.Count - 1; i++)
			{
				BurgerData burgerData = _opponentBurgers[i];
				int ingredientCount = burgerData.IngredientTypes.Count + 1;
				float toTime = _restaurantGame.AITimeByBurgerTypeId[ingredientCount.ToString()];
				// Example: windows of 10 and 12 with gameDuration 15 skip burger 0 (0 to 10), then
				// match burger 1 (10 to 22) with fromTime 10.
				if (gameDuration >= fromTime && gameDuration < (fromTime + toTime))
				{
					burgerIndex = i;
					break;
				}
				fromTime += toTime;
			}

			List<int> readyIngredienTypes = _opponentBurgers[burgerIndex].IngredientTypes;
			float ingredientTime = _restaurantGame.AITimeByBurgerTypeId[(_opponentBurgers[burgerIndex].IngredientTypes.Count + 1).ToString()];

            // Splits the window evenly into count+1 steps, truncates, and caps at
            // IngredientTypes.Count. Continuing the example with 3 types gives 4*(15-10)/12 =
            // 1.67, which truncates to 1.
            readyIngredients = Mathf.Clamp((int)((readyIngredienTypes.Count+1)*(gameDuration - fromTime)/ingredientTime),0,readyIngredienTypes.Count);
		}

		void IRestaurant.FinishGame(Action<bool> onServerFinished)
		{
			// Sends the level and the full ingredient log; the server's boolean result goes
			// straight to onServerFinished.
			jServerCommunicator.FinishRestaurantGame(_restaurantMode.Level, _usedIngredients, onServerFinished);
		}

		void IRestaurant.CollectReward()
		{
			// The reward is credited locally with no server call here.
			jPlayerProfile.PlayerResources.AddSoftCurrency(_restaurantMode.Reward);
		}
    }
}
