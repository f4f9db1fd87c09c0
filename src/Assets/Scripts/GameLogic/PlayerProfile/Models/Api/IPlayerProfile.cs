/*
 * Player profile contract. It ties together resources, level data, the city, available business
 * sectors, tutorial step and social accounts. It also holds state for ads keyed by ad panel type,
 * the daily bonus, burger energy and the casino.
 */
namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    using System.Collections.Generic;
    using BuildingSystem.City.Models.Api;
    using Assets.LanraRa.Utilities;
    using TutorialAndHintsSystem.HardTutorial;
    using TutorialAndHintsSystem.SoftTutorial;

    public interface IPlayerProfile
    {
        Dictionary<AdTypePanel, AdStructData> AdData { get; set; }
        IObjectLevelData CurrentLevelData { get; set; }
        IPlayerResources PlayerResources { get; set; }
        Id<IPlayerProfile> Id { get; set; }
        int DailyBonusDay { get; set; }
        /// <summary>
        /// Read-only, unlike DailyBonusDay; ResetDailyBonusTimer is the member this interface
        /// offers for the daily bonus timer.
        /// </summary>
        bool IsDailyBonusColletedToday { get; }
        int SecondsSinceRegistration { get; set; }
        StepType TutorialStep { get; set; }
        int AvailableTradeSlots { get; set; }
        IUserCity UserCity { get; set; }
        Dictionary<string, string> SocialAccounts { get; set; }
        List<Id<IBusinessSector>> AvailableBusinessSectors { get; set; }

        /// <summary>
        /// Energy and both cooldowns are read-only here; this interface changes burger state
        /// through DecrementBurgerEnergy, SkipBurgerCooldownByHardCurrency and
        /// AddBurgerEnergyByVideo.
        /// </summary>
        int BurgersEnergy { get; }
        float BurgersFullCooldown { get; }
        float BurgersCooldown { get; }

        /// <summary>
        /// Both casino values are read-only here and are written through SetCasinoLastFreeSpinTime
        /// and SetCasinoUnclaimedRewardType.
        /// </summary>
        long CasinoLastFreeSpinTime { get; }
        int CasinoUnclaimedRewardType { get; }

        void Init();
        void ResetDailyBonusTimer();
        void SetCasinoLastFreeSpinTime(long time);
        void SetCasinoUnclaimedRewardType(int type);

        void DecrementBurgerEnergy();
        void SkipBurgerCooldownByHardCurrency();
        void AddBurgerEnergyByVideo();

        bool IsAllowToLaunchSoftTutorial(SoftTutorialType softTutorialType);
    }
}
