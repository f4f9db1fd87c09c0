/*
 * Player profile filled from server JSON: level, currencies, products, tutorial state, daily
 * bonus, burger energy, casino state and city. Init must run after deserialization and injection.
 * It builds level data and hands the currency and product fields to PlayerResources. It also
 * starts the daily bonus timer, starts the burger timer if a cooldown remains, and initializes
 * city taxes. Burger energy regains one unit per restaurant cooldown: one timer spans the whole
 * remaining cooldown, and its ticks recompute energy and the partial cooldown. A pause cancels the
 * burger timer, and a resume restarts it from a stored absolute finish time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager;
using Assets.LanraRa.UtilitesEngine;

using strange.extensions.injector.api;

using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Crystals.Api;
using AllaVex.GameLogic.ServerCommunication.Models;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using Newtonsoft.Json;

using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

using AllaVex.GameLogic.GameManager;

namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
	public class PlayerProfile : IPlayerProfile
	{
		#region Json & Jsonb fields

		[JsonProperty("id")]
		public Id<IPlayerProfile> Id { get; set; }

		[JsonProperty("daily_bonus_collected_at")]
		public int DailyBonusCollectedAt { get; set; }

		[JsonProperty("soft_tutorial")]
		private Dictionary<int, int> _softTutorialsStatus;

		[JsonProperty("watch_video")]
		public Dictionary<AdTypePanel, AdStructData> AdData { get; set; }

		[JsonProperty("daily_bonus_day")]
		public int DailyBonusDay
		{
			get { return _dailyBonusDay; }
			// Values of 30 and above are stored as 0. For example, 29 stays 29 and 30 becomes 0.
			set { _dailyBonusDay = value < 30 ? value : 0; }
		}
		private int _dailyBonusDay;

		[JsonProperty("user_products")]
		private Dictionary<Id<Product>, int> _jsonUserProducts;
		
		[JsonProperty("tutorial_step")]
		private StepType _tutorialStep;
		
		[JsonIgnore]
		public float DailyBonusTime { get; set; }
		
		#endregion

		private ITimer _dailyBonusTimer;
		private float _startDailyBonusTime;
		private ITimer _burgersTimer;
		private double _burgersCooldownFinishSeconds;

		public PlayerProfile()
		{
			_jsonUserProducts = new Dictionary<Id<Product>, int>();
			Crystals = new List<ICrystallPackData>();
		}

		#region Getters|Setters
		
		[JsonProperty("seconds_since_registration")]
		public int SecondsSinceRegistration { get; set; }
		
		[JsonProperty("level")]
		private int CurrentLevel { get; set; }
		
		[JsonProperty("experience")]
		private int CurrentExp { get; set; }
		
		[JsonProperty("nano_coins")]
		private int NanoCoins { get; set; }
		
		[JsonProperty("premium_coins")]
		private int PremiumCoins { get; set; }
		
		[JsonProperty("nano_gems")]
		private int NanoGems { get; set; }
		
		[JsonProperty("max_trade_slots")]
		public int AvailableTradeSlots { get; set; }
		
		[JsonProperty("available_section_types")]
		public List<Id<IBusinessSector>> AvailableBusinessSectors { get; set; }
		
		[JsonIgnore]
		public StepType TutorialStep
		{
			get
			{
				// With SkipStoryline set and no step yet, the step becomes InitilizationTutorial.
				// Reading the getter then reports this to the server once through JumpStep; later
				// reads find no change.
				StepType step = (StepType)(jBuildSettings.SkipStoryline && _tutorialStep == StepType.None ?
													  StepType.InitilizationTutorial : _tutorialStep);
				if(_tutorialStep != step)
				{
					_tutorialStep = step;
					jServerCommunicator.JumpStep((int)_tutorialStep, () => {});
				}
				return _tutorialStep;
			}
			set { _tutorialStep = value; }
		}

		[JsonProperty("crystals")]
		private List<ICrystallPackData> Crystals { get; set; }
		
		[JsonProperty("social_networks")]
		public Dictionary<string, string> SocialAccounts { get; set; }

		[JsonProperty("city")]
		public IUserCity UserCity { get; set; }

		[JsonProperty("burger_energy")]
		public int BurgersEnergy { get; private set; }

		[JsonProperty("finish_cooldown_energy")]
		public float BurgersFullCooldown { get; private set; }

		public float BurgersCooldown { get; private set; }

		[JsonProperty("casino_last")]
		public long CasinoLastFreeSpinTime { get; private set; }

		[JsonProperty("casino_award")]
		public int CasinoUnclaimedRewardType { get; private set; }

		#endregion

		#region Injections

		public IObjectLevelData CurrentLevelData { get; set; }

		[Inject]
		public IUserLevelsData UserUserLevelsData { get; set; }

		[Inject]
		public UserLevelUpSignal OnLevelUpSignal { get; set; }

		[Inject]
		public IPlayerResources PlayerResources { get; set; }

		[Inject]
		public IInjectionBinder jInjectionBinder { get; set; }

		[Inject]
		public SignalPushReadyToTaxCollect jSignalPushReadyToTaxCollect { get; set; }
    
		[Inject]
		public SignalSoftTutorialCompleted jSignalSoftTutorialCompleted { get; set; }

		[Inject]
		public IBuildSettings jBuildSettings { get; set; }
		#endregion
		
		[Inject]
		public IDebug Debug { get; set; }
		
		[Inject]
		public IServerCommunicator jServerCommunicator { get; set; }
		
		[Inject]
		public IServerTime jServerTime { get; set;}

		[Inject]
		public SignalOnFinishTutorial jSignalOnFinishTutorial { get; set; }
		
		[Inject]
		public SignalOnApplicationPause jSignalOnApplicationPause { get; set; }

		[Inject]
		public ITimerManager jTimerManager { get; set; }
		
		[Inject]
		public IRestaurant jRestaurant { get; set; }

		public bool IsDailyBonusColletedToday
		{
			// True while DailyBonusTime is at most 86400 seconds and a collection time is recorded
			// (nonzero).
			get { return TimeSpan.FromSeconds(DailyBonusTime) <= TimeSpan.FromHours(24) && DailyBonusCollectedAt != 0; }
		}

		[PostConstruct]
		public void PostConstructInit()
		{
			// Ensures SocialAccounts is non-null when the JSON carried no accounts.
			if (SocialAccounts == null)
				SocialAccounts = new Dictionary<string, string>();
			
			jSignalSoftTutorialCompleted.AddListener(OnSoftTutorialCompleted);
			jSignalOnApplicationPause.AddListener(OnApplicationPause);
		}

		void OnSoftTutorialCompleted(SoftTutorialType obj)
		{
			// Marking 1 makes IsAllowToLaunchSoftTutorial return false for this type from now on.
			_softTutorialsStatus[(int)obj] = 1;
		}

		private void OnApplicationPause(bool isPaused)
		{
			if (isPaused)
			{
				CancelBurgerTimer();
			}
			else
			{
				// The restart uses the stored finish time, so time spent paused still counts
				// toward the cooldown.
				if(jRestaurant != null && jRestaurant.RestaurantConfigInited &&
				   BurgersEnergy < jRestaurant.MaxEnergy)
				{
					StartBurgerTimerByCooldownFinishSeconds();
				}
			}

			// UserCity is checked for null here, while Init uses it unguarded.
			if (UserCity != null)
			{
				UserCity.CityTaxes.OnApplicationPause(isPaused);
			}
		}

		public void DecrementBurgerEnergy()
		{
			// Dropping from max to max - 1 means no cooldown was running, so one cooldown starts.
			// Otherwise one more cooldown is added to what remains. For example, with max 5 and
			// cooldown 60: going 5→4 gives 60, and 4→3 with 30 left gives 90.
			if (--BurgersEnergy == jRestaurant.MaxEnergy - 1)
			{
				StartBurgerTimerByCooldown(jRestaurant.CooldownTime);
			}
			else
			{
				StartBurgerTimerByCooldown(BurgersFullCooldown + jRestaurant.CooldownTime);
			}
		}

		public void SkipBurgerCooldownByHardCurrency()
		{
			// The price depends on how many units are missing. It is truncated to int, charged,
			// and then energy is filled.
			int energyCount = jRestaurant.MaxEnergy - BurgersEnergy;
			if (energyCount > 0)
			{
				float hardCurrency = jRestaurant.GetCooldownSkipPrice(energyCount);
				PlayerResources.BuyHardCurrency((int) hardCurrency);
				
				FinishBurgerCooldown();
			}
		}

		public void AddBurgerEnergyByVideo()
		{
			int energyCount = jRestaurant.MaxEnergy - BurgersEnergy;
			if (energyCount > 0)
			{
				// With one unit missing, energy fills completely. Otherwise one unit is added and
				// one cooldown is cut off, so with cooldown 60 a remaining 150 becomes 90.
				if (energyCount == 1)
				{
					FinishBurgerCooldown();
				}
				else
				{
					++BurgersEnergy;
					StartBurgerTimerByCooldown(BurgersFullCooldown - jRestaurant.CooldownTime);
				}
			}
		}

		public bool IsAllowToLaunchSoftTutorial(SoftTutorialType softTutorialType)
		{
			// When skipping tutorials is allowed, no soft tutorial launches.
			if(jBuildSettings.AllowSkipTutorial)
				return false;
			
			// The first call builds the map with every enum value at 0 and allows the launch.
			if (_softTutorialsStatus == null)
			{
				_softTutorialsStatus = new Dictionary<int, int>();
				IEnumerable<int> allSoftTutorialIds = Enum.GetValues(typeof(SoftTutorialType)).Cast<int>();
				foreach (var id in allSoftTutorialIds)
				{
					_softTutorialsStatus.Add(id, 0);
				}
				return true;
			}
			// A type missing from JSON-loaded data is added as not done and allowed.
			if(!_softTutorialsStatus.ContainsKey((int)softTutorialType))
			{
				_softTutorialsStatus.Add((int)softTutorialType, 0);
				return true;
			}
			return _softTutorialsStatus[(int)softTutorialType] == 0;
		}

		public void Init()
		{
			// Level data is created once from the binder and seeded from the JSON level and
			// experience. Later Init calls reuse it.
			if (CurrentLevelData == null)
			{
				CurrentLevelData = jInjectionBinder.GetInstance<IObjectLevelData>();
				CurrentLevelData.CurrentExp = CurrentExp;
				CurrentLevelData.CurrentLevel = CurrentLevel;
			}

			CurrentLevelData.Init(UserUserLevelsData, OnLevelUpSignal);
			PlayerResources.InitPlayerResources(NanoCoins, PremiumCoins, NanoGems, _jsonUserProducts, Crystals);
			
    		// When the bonus day is 0, the collection time is cleared, so
    		// IsDailyBonusColletedToday reads false.
    		DailyBonusCollectedAt = DailyBonusDay != 0 ? DailyBonusCollectedAt : 0;
		    StartDailyBonusTiming();

			StartBurgerTimingIfNeed();
		    
            UserCity.CityTaxes.InitTaxes(jServerCommunicator, jTimerManager, jSignalPushReadyToTaxCollect, Debug);
		}

		private void StartDailyBonusTiming()
		{
			// The timeout is 48 hours (172800 s) minus DailyBonusCollectedAt, ticking every 0.5 s.
			// For example, a value of 3600 gives 169200 s.
			_startDailyBonusTime = (int)TimeSpan.FromHours(48).TotalSeconds - DailyBonusCollectedAt;	
			_dailyBonusTimer = jTimerManager.SetTimeout(_startDailyBonusTime, 0.5f, OnFinishDailyBonusTiming, OnDailyBonusTimerTikc);
		}
		
		public void ResetDailyBonusTimer()
		{
			// Storing 1 marks the bonus as collected. It restarts the timeout at 172799 s, and it
			// needs the timer that Init created.
			DailyBonusCollectedAt = 1;

			_dailyBonusTimer.CancelTimeout();
			_dailyBonusTimer = null;

			StartDailyBonusTiming(); 
		}

		protected virtual void OnFinishDailyBonusTiming()
		{
			// On expiry the day streak resets to 0 before the timer restarts.
			DailyBonusDay = 0;
			ResetDailyBonusTimer();
		}

		protected virtual void OnDailyBonusTimerTikc(float currTime)
		{
			// Elapsed timer time plus the stored offset gives the time since collection that
			// IsDailyBonusColletedToday checks.
			DailyBonusTime = currTime + DailyBonusCollectedAt;
		}


		public void SetCasinoLastFreeSpinTime(long time)
		{
			CasinoLastFreeSpinTime = time;
		}

		public void SetCasinoUnclaimedRewardType(int type)
		{
			CasinoUnclaimedRewardType = type;
		}

		#region Burger Privates

		private void StartBurgerTimingIfNeed()
		{
			// A cooldown is resumed only when the JSON reported one still running.
			if (BurgersFullCooldown > 0)
			{
				StartBurgerTimerByCooldown(BurgersFullCooldown);
			}
		}

		private void StartBurgerTimerByCooldown(float cooldown)
		{
			BurgersFullCooldown = cooldown;
			// The finish is kept as absolute UTC seconds so that a resume can work out the
			// remaining time.
			var currentTimeSeconds = new TimeSpan(DateTime.UtcNow.Ticks).TotalSeconds;
			_burgersCooldownFinishSeconds = currentTimeSeconds + BurgersFullCooldown;
			StartBurgerTimer(BurgersFullCooldown);
		}

		private void StartBurgerTimerByCooldownFinishSeconds()
		{
			var currentTimeSeconds = new TimeSpan(DateTime.UtcNow.Ticks).TotalSeconds;
			var newCooldownTime = _burgersCooldownFinishSeconds - currentTimeSeconds;
			StartBurgerTimer((float)newCooldownTime);
		}

		private void StartBurgerTimer(float durationTime)
		{
			// Cancelling first keeps at most one burger timer alive.
			CancelBurgerTimer();
			_burgersTimer = jTimerManager.SetTimeout(durationTime, 0.5f, OnFinishBurgersTimer, OnBurgersTimerTick);
		}

		private void CancelBurgerTimer()
		{
			if (_burgersTimer != null)
			{
				_burgersTimer.CancelTimeout();
				_burgersTimer = null;
			}
		}

		private void OnBurgersTimerTick(float currentTime)
		{
			// Remaining = duration - elapsed, and energy = max - ceil(remaining / cooldown), with
			// the partial cooldown as remaining mod cooldown. For example, with max 5, cooldown 60
			// and 150 s remaining: ceil(2.5) = 3, so energy is 2 and the partial cooldown is 30.
			BurgersFullCooldown = _burgersTimer.TimeoutDuration - currentTime;
			BurgersEnergy = jRestaurant.MaxEnergy - (int) Mathf.CeilToInt(BurgersFullCooldown/jRestaurant.CooldownTime);
			BurgersCooldown = BurgersFullCooldown%jRestaurant.CooldownTime;
		}

		private void OnFinishBurgersTimer()
		{
			FinishBurgerCooldown();
		}

		private void FinishBurgerCooldown()
		{
			// Energy is filled, both cooldowns are cleared and the timer is cancelled.
			BurgersEnergy = jRestaurant.MaxEnergy;
			BurgersFullCooldown = 0;
			BurgersCooldown = 0;
			CancelBurgerTimer();
		}

		#endregion
	}
}
