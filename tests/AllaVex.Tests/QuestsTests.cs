using System.Text.Json.Nodes;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameServer;
using AllaVex.Engine.UI.Extensions.AchievementPanel;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.Engine.UI.Views.LevelUpPanel;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.DailyBonus;
using Assets.Scripts.Engine.UI.Views.Hud;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>Quests, achievements, the daily bonus and level-up; their screens.</summary>
	[Collection("GameServer")]
	public class QuestsTests : GameTest
	{
		/// <summary>
		/// The quests' ids as the balance numbers them; StoredQuestStatus takes the same numbers as
		/// plain ints.
		/// </summary>
		private static readonly Id<IQuest> FirstQuest = new Id<IQuest>(1), SecondQuest = new Id<IQuest>(2);

		public QuestsTests(GameServerFixture server) : base(server)
		{
		}

		/// <summary>The requests in flight are answered (the client reads the answers on the next frames).</summary>
		private static void Settle() => PlayerLoopHost.Run(0.5f);

		/// <summary>
		/// These are re-read on every access, so after a restart they resolve to the new game's
		/// instances.
		/// </summary>
		private static IPlayerProfile Profile => Get<IPlayerProfile>();
		private static IPlayerResources Resources => Profile.PlayerResources;
		private static IQuest Quest(Id<IQuest> id) => Get<IUserQuestData>().GetQuestById(id);
		private static HudView Hud => UIManager.GetPanel<HudView>();
		/// <summary>
		/// The server's copy of the profile; assertions compare the client's values against it so
		/// both sides must agree.
		/// </summary>
		private JsonObject Stored => _server.State.Profile;

		/// <summary>
		/// Transform.Find returns null for a missing child, so a renamed child fails here with a
		/// NullReferenceException rather than an assertion.
		/// </summary>
		private static string Text(Component view, string name) => view.transform.Find(name).GetComponent<TextMeshProUGUI>().text;

		[Fact]
		public void TheQuestPanelShowsAQuestProgressFromAHouseBuiltGivesItsAwardOnceAchievedThenShowsTheNextQuest()
		{
			Assert.True(Start());
			var quest = Quest(FirstQuest);
			var panel = UIManager.GetPanel<QuestPanelView>();
			var completed = new List<IAwardAction>();
			// Registered before anything is built, so a completion that came too early would show
			// up in the count checked below.
			Get<SignalOnQuestCompletedOnServer>().AddListener((q, awards) => completed.AddRange(awards));

			// the HUD's quests button: the panel shows the town's quest in progress; its claim button can't be pressed
			Click(Hud.transform.Find("QuestsButton").GetComponent<Button>());
			PlayerLoopHost.Advance(0.5f);
			Assert.True(panel.Visible);
			Assert.Same(quest, panel.CurrentQuest);
			Assert.Equal(quest.Title, Text(panel, "_questTitle"));
			Assert.False(panel.ClaimButton.interactable);
			Assert.Equal(UserQuestStates.InProgress, quest.QuestState);
			Assert.Equal(GameState.QuestInProgress, StoredQuestStatus(1));
			Assert.Equal(0, completed.Count);

			// the player builds the second house the quest asks for: the quest is achieved, its claim button active
			var house = Get<IMapObjectsGenerator>().GetMapObjectModel(new Id<IMapObjectType>(142), 0);
			house.SectorId = new Id<IBusinessSector>(1);
			house.MapID = new Id<IMapObject>(-1); // the constructor's id until the server's
			Get<IGameManager>().GetMap(house.SectorId).MountObject(house, new Vector2F(20, 20));
			Settle();
			((IMapBuilding)house).SkipBuilding(); // the construction's skip button (its timer runs on the wall clock)
			Settle();
			Assert.Equal(UserQuestStates.Achived, quest.QuestState);
			Assert.Equal(GameState.QuestAchieved, StoredQuestStatus(1));
			Assert.Equal(FxPanelType.Quest, UIManager.GetPanel<FxPopUpPanelView>().FxType); // its celebration popup
			Assert.True(panel.ClaimButton.interactable);
			// Read after the quest is achieved and before the claim, so the differences checked
			// next come only from the quest's awards (100 coins, 20 experience).
			var coins = Resources.SoftCurrency;
			var experience = Profile.CurrentLevelData.CurrentExp;

			Click(panel.ClaimButton);
			Settle();
			Assert.Equal(UserQuestStates.Completed, quest.QuestState);
			Assert.Equal(GameState.QuestCompleted, StoredQuestStatus(1));
			// The order is checked too: soft currency comes first, then experience.
			Assert.Equal(new[] { AwardActionTypes.SoftCurrency, AwardActionTypes.Experience }, completed.Select(a => a.AwardType));
			Assert.Equal(coins + 100, Resources.SoftCurrency);
			Assert.Equal(experience + 20, Profile.CurrentLevelData.CurrentExp);
			// The server keeps the soft currency as nano_coins; it must equal the client's value
			// after the claim.
			Assert.Equal(Resources.SoftCurrency, GameState.Int(Stored["nano_coins"]));

			// the next quest, unlocked by the first one done, is started on the server and shown
			Assert.Equal(GameState.QuestInProgress, StoredQuestStatus(2));
			Assert.Same(Quest(SecondQuest), panel.CurrentQuest);
			Assert.Equal(Quest(SecondQuest).Title, Text(panel, "_questTitle"));
			Assert.False(panel.ClaimButton.interactable);
		}

		[Fact]
		public void ATapOnTheQuestsBuildingShowsItsSectorsQuests()
		{
			// Otherwise the daily bonus panel comes up at the start and could take the tap meant
			// for the town.
			DailyBonusTakenToday();
			Assert.True(Start());
			var town = Get<IGameManager>().GetMapView(new Id<IBusinessSector>(1));
			var building = town.GetMapObjectById(town.CityMapModel.FindMapObject(MapObjectintTypes.Quests).MapID);

			Tap(building); // the mouse through Input, InputLayerChecker raycasts
			PlayerLoopHost.Advance(0.5f);

			var panel = UIManager.GetPanel<QuestsBuildingPanelView>();
			Assert.True(panel.Visible);
			// the quest in progress (its collect button inactive), then the next ones, locked (after a goal: the city order desk's
			// orders, the cinema; the casino's at level 2, the city order desk's at 3)
			var cards = panel.GetComponentsInChildren<QuestInfoView>();
			// The order is compared as well as the contents: the quest in progress first, then the
			// locked ones.
			Assert.Equal(new[] { FirstQuest, SecondQuest, new Id<IQuest>(27), new Id<IQuest>(26), new Id<IQuest>(10), new Id<IQuest>(14) }.Select(Quest), cards.Select(c => c.Quest));
			Assert.Equal(Quest(FirstQuest).Title, Text(cards[0], "_headerTitle"));
			Assert.False(cards[0].CollectButton.interactable);
			// A locked card hides its collect button rather than only disabling it.
			Assert.False(cards[1].CollectButton.gameObject.activeSelf);
			PressBack(); // the panel is left
			Assert.False(panel.Visible);
		}

		[Fact]
		public void TheAchievementsPanelFollowsAnAchievementAndGivesItsEarnedAwardOnce()
		{
			// 100 experience is what level 1 needs, so the claim below reaches level 2 and earns
			// the achievement.
			StoreQuest(2, GameState.QuestAchieved); // its award: 100 experience, level 2
			DailyBonusTakenToday();
			Assert.True(Start());
			var achievement = Get<IUserAchievementsData>().UserAchievements.Single(a => a.BalanceID.Value == 1); // level 2: 5 premium coins
			var panel = UIManager.GetPanel<AchievementPanelView>();

			// the HUD's achievements button: the achievement not yet earned, its claim button hidden
			Click(Hud.transform.Find("_achievementButton").GetComponent<Button>());
			PlayerLoopHost.Advance(0.5f);
			Assert.True(panel.Visible);
			// Exactly one item must follow this achievement.
			var item = Assert.Single(panel.GetComponentsInChildren<AchievementItemView>(), i => i.CurrentAchivement == achievement);
			var claim = item.transform.Find("_claimButton").GetComponent<Button>();
			Assert.False(claim.gameObject.activeSelf);
			Assert.Equal(0, achievement.AwardTaken);

			// the second quest's award (the quest panel's claim button) levels the player up: the panel shows it earned
			Click(Hud.transform.Find("QuestsButton").GetComponent<Button>());
			Click(UIManager.GetPanel<QuestPanelView>().ClaimButton);
			Settle();
			Click(UIManager.GetPanel<QuestPanelView>().transform.Find("_closeButton").GetComponent<Button>()); // back to the achievements
			Assert.True(achievement.IsEarned);
			Assert.True(claim.gameObject.activeSelf);

			// Both read just before the claim, so the +5 checked below is the achievement's award
			// alone.
			var premium = Resources.HardCurrency;
			var storedPremium = GameState.Int(Stored["premium_coins"]);
			Click(claim);
			Settle();

			Assert.Equal(1, achievement.AwardTaken);
			// Once its award is taken, the achievement leaves the panel's list.
			Assert.DoesNotContain(panel.GetComponentsInChildren<AchievementItemView>(), i => i.CurrentAchivement == achievement);
			PressBack(); // the panel is left
			Assert.False(panel.Visible);
			Assert.Equal(premium + 5, Resources.HardCurrency);
			Assert.Equal(storedPremium + 5, GameState.Int(Stored["premium_coins"]));
			// The server must record exactly one completed achievement.
			var stored = Assert.Single((JsonArray)_server.State.Player("achievements")["completed"]);
			Assert.Equal(1, GameState.Int(stored?["status"]));
		}

		[Fact]
		public void TheDailyBonusPanelGivesTheDaysBonusOnceAndTheNextDayTheNextDays()
		{
			// 25 * 3600 = 90000 seconds, more than a day, so the bonus counts as due again.
			Stored["daily_bonus_day"] = 3; // three days taken, the last yesterday: day 4's is offered
			Stored["_daily_bonus_time"] = _server.State.Now - 25 * 3600;
			Assert.True(Start());
			PlayerLoopHost.Run(1f); // frames at the game's pace while the preloader's bar fills: the profile's daily bonus timer (wall clock) ticks
			var panel = UIManager.GetPanel<DailyBonusView>();
			Assert.True(PlayerLoopHost.RunUntil(() => panel.Visible, 10)); // shown when the preloader hides
			Assert.Equal("200", TodaysAward(panel));
			var coins = Resources.SoftCurrency;

			Collect(panel);
			Assert.False(panel.Visible);
			Assert.Equal(coins + 200, Resources.SoftCurrency);
			Assert.Equal(Resources.SoftCurrency, GameState.Int(Stored["nano_coins"]));
			Assert.Equal(4, GameState.Int(Stored["daily_bonus_day"]));
			// The collected flag is set only when the profile's timer ticks, so it is waited for
			// here.
			Assert.True(PlayerLoopHost.RunUntil(() => Profile.IsDailyBonusColletedToday, 2)); // at the timer's next tick

			// the game starts again the same day: when the preloader hides, the panel is not shown again; nothing is sent
			PlayerLoopHost.Reset();
			var hidden = false;
			// The listener is passed to Start so it is in place before the preloader can hide.
			Assert.True(Start(() => Get<HidePreloaderSignal>().AddOnce(() => hidden = true)));
			Assert.True(PlayerLoopHost.RunUntil(() => hidden, 10));
			Assert.True(Profile.IsDailyBonusColletedToday);
			Assert.False(UIManager.GetPanel<DailyBonusView>().Visible);
			// The server's stored coins and day are unchanged: the second start collected nothing.
			Assert.Equal(coins + 200, GameState.Int(Stored["nano_coins"]));
			Assert.Equal(4, GameState.Int(Stored["daily_bonus_day"]));

			// the next day the game starts again: day 5's bonus is offered
			_server.State.AdvanceTime(25 * 3600);
			PlayerLoopHost.Reset();
			Assert.True(Start());
			PlayerLoopHost.Run(1f); // frames at the game's pace while the preloader's bar fills: the profile's daily bonus timer (wall clock) ticks
			panel = UIManager.GetPanel<DailyBonusView>();
			Assert.True(PlayerLoopHost.RunUntil(() => panel.Visible, 10));
			Assert.Equal("250", TodaysAward(panel));
			coins = Resources.SoftCurrency;
			Collect(panel);
			Assert.Equal(coins + 250, Resources.SoftCurrency);
			Assert.Equal(5, GameState.Int(Stored["daily_bonus_day"]));
		}

		/// <summary>The award of today's item (its look of the current day) on the daily bonus panel.</summary>
		private static string TodaysAward(DailyBonusView panel) =>
			panel.GetComponentsInChildren<TextMeshProUGUI>().Single(t => t.transform.parent.name == "_currentDayState" && t.name == "Count").text;

		private static void Collect(DailyBonusView panel)
		{
			Click(panel.transform.Find("_collectButton").GetComponent<Button>());
			Settle();
		}

		[Fact]
		public void TheNextQuestProgressesFromAProductProducedAndTaxesCollected()
		{
			StoreQuest(2, GameState.QuestInProgress);
			Assert.True(Start());
			var quest = Quest(SecondQuest);
			Assert.Equal(UserQuestStates.InProgress, quest.QuestState);
			Assert.All(quest.AchiveConditionsStates, c => Assert.False(c.IsAchived));

			// a metal bar produced in the industry's factory and shipped to the warehouse
			var factory = (IFactoryObject)Get<IGameManager>().GetMap(new Id<IBusinessSector>(3)).MapObjects.Single(o => o.MapID.Value == 11);
			// Only an unlocked slot can take a production.
			var slot = factory.CurrentProduceSlots.First(s => s.IsUnlocked);
			factory.StartProduceGood(factory.AvaliableProducingGoods[0], slot.SlotId);
			Settle();
			// The server's clock moves an hour so the server sees the production finished; the
			// client's 61 seconds cover its 60-second timer.
			_server.State.AdvanceTime(3600);
			PlayerLoopHost.Advance(61);
			factory.ShipProduct(slot.Id, null);
			Settle();
			// Only the product condition is met, so the quest stays in progress until the taxes
			// are collected.
			Assert.Single(quest.AchiveConditionsStates, c => c.IsAchived);
			Assert.Equal(UserQuestStates.InProgress, quest.QuestState);

			// the city hall's taxes of the hour: 10 coins
			Profile.UserCity.CityTaxes.CollectTaxes();
			Settle();

			Assert.All(quest.AchiveConditionsStates, c => Assert.True(c.IsAchived));
			Assert.Equal(UserQuestStates.Achived, quest.QuestState);
			Assert.Equal(GameState.QuestAchieved, StoredQuestStatus(2));
		}

		[Fact]
		public void GainingEnoughExperienceLevelsThePlayerUpWithTheLevelsAwardsAndUnlocksItsBuildings()
		{
			// 100 experience exactly fills level 1, so the player lands on level 2 with 0
			// experience left.
			StoreQuest(2, GameState.QuestAchieved); // its award: 100 experience, what level 1 needs
			Assert.True(Start());
			var levelUps = new List<LevelUpStructure>();
			var unlocked = new List<int>();
			Get<UserLevelUpSignal>().AddListener(levelUps.Add);
			Get<SignalOnBuildingUnlocked>().AddListener(id => unlocked.Add(id.Value));
			// Checked as locked before the level-up, so the unlock below comes from the level-up
			// itself.
			Assert.False(Get<IUserUnlockBuildings>().IsBuildingUnlock(new Id<IMapObjectType>(97), 1));
			// All read before the award, so the differences below are only the level's awards.
			var storedCoins = GameState.Int(Stored["nano_coins"]);
			var storedPremium = GameState.Int(Stored["premium_coins"]);
			var coins = Resources.SoftCurrency;
			var premium = Resources.HardCurrency;

			// The quest's own call, without the panel; a null callback is accepted.
			Quest(SecondQuest).CollectAward(null);
			Settle();

			Assert.Equal(2, Profile.CurrentLevelData.CurrentLevel);
			Assert.Equal(0, Profile.CurrentLevelData.CurrentExp);
			Assert.Equal(2, Assert.Single(levelUps).lvlAfterLvlUp);
			Assert.Equal(new[] { AwardActionTypes.SoftCurrency, AwardActionTypes.PremiumCurrency },
				Get<IUserLevelsData>().GetLevel(2).awards.Select(a => a.AwardType));
			// the server levels the player up and gives the level's awards (100 coins, 2 premium coins); the level-up panel
			// shows them, and its close button gives them to the client's resources
			var panel = UIManager.GetPanel<LevelUpPanelView>();
			Assert.True(panel.gameObject.activeSelf);
			Assert.Equal(2, panel.Level);
			Click(panel.CloseButton);
			Assert.Equal(coins + 100, Resources.SoftCurrency);
			Assert.Equal(premium + 2, Resources.HardCurrency);
			Assert.Equal(2, GameState.Int(Stored["level"]));
			Assert.Equal(0, GameState.Int(Stored["experience"]));
			// The server has already added the level's awards before the panel's close button is
			// pressed.
			Assert.Equal(storedCoins + 100, GameState.Int(Stored["nano_coins"]));
			Assert.Equal(storedPremium + 2, GameState.Int(Stored["premium_coins"]));
			// the metal-bars factory's level 1 opens at level 2
			Assert.Contains(97, unlocked);
			Assert.True(Get<IUserUnlockBuildings>().IsBuildingUnlock(new Id<IMapObjectType>(97), 1));
		}

		[Fact]
		public void AtTheLastLevelExperienceStopsAtItsLimit()
		{
			// 3550 + 100 = 3650 would pass the limit; it stops at 3600 and, with no level after 8,
			// no level-up follows.
			Stored["level"] = 8; // the last level of the balance: 3600 experience
			Stored["experience"] = 3550;
			StoreQuest(2, GameState.QuestAchieved); // 100 experience
			Assert.True(Start());
			var levelUps = 0;
			Get<UserLevelUpSignal>().AddListener(_ => levelUps++);

			Quest(SecondQuest).CollectAward(null);
			Settle();

			Assert.Equal(0, levelUps);
			Assert.Equal(8, Profile.CurrentLevelData.CurrentLevel);
			Assert.Equal(3600, Profile.CurrentLevelData.CurrentExp);
			Assert.Equal(8, GameState.Int(Stored["level"]));
			Assert.Equal(3600, GameState.Int(Stored["experience"]));
		}
	}
}
