/*
 * Quest condition contract and the catalogue of condition types. A condition carries its
 * identifier, type, level and building type, plus an achieved flag and a signal typed on
 * ICondition. It is initialized from server balance data, server state data, local state data or a
 * prototype, and can then start evaluating. Every condition is cloneable through ICondition
 * itself.
 */
namespace AllaVex.GameLogic.Quests
{
    using System;
    using BuildingSystem.MapObjects.Models.api;
    using Assets.LanraRa.Utilities;
    using strange.extensions.signal.impl;

    public enum ConditionTypes
    {
        /// <summary>
        /// QuestAchived is the only negative value; every other member is explicitly numbered and
        /// positive.
        /// </summary>
        QuestAchived                            = -1,
        UserLevelAchived                        = 1,
        BuildingAchived                         = 2,
        BuildingsConstructed                    = 3,
        ProductProduced                         = 4,
        BuildingUnlocked                        = 5,
        CoinsGained                             = 6,
        PremiumCoinsGained                      = 7,
        QuestsDoneCount                         = 8,
        PopulationAmount                        = 9,
        SatisfactionLevel                       = 10,
        CertainBuildingTypeBuilded              = 11,
        GlobalUpgradeEquipmentToTheNextClass    = 12,
        UpgradeEquipmentToTheNextClass          = 13,
        GlobalUpgradeEquipmentToTheNextLevel    = 14,
        UpgradeEquipmentToTheNextLevel          = 15,
        EducateSchoolPeoples                    = 16,
        CollectSoftCoinsFromCommercialBuildings = 17,
        ResearchingsAmount                      = 18,
        CitiesOpened                            = 19,
        SectorsOpened                           = 20,
        ProductsTotalProduced                   = 21,
        CertainSectorOpened                     = 22,
        ProductsUniqueAmountProduced            = 23,
        AuctionSales                            = 24,
        AuctionPurchases                        = 25,
        AmountFriends                           = 26,
        GetCoinsFromAuction                     = 27,
        SpendCoinsAuction                       = 28,
        UnlockSectorsForConstructions           = 29,
        InviteFriends                           = 30,
        OrderDeskOrders                         = 31,
        CityRenamed                             = 32,
        RepairBuilding                          = 33,
        CollectTaxes                            = 34,
        /// <summary>
        /// No member has the value 35: the numbering jumps from 34 to 36, so a 35 cast to this enum
        /// gives an unnamed value.
        /// </summary>
        OrderDeskOrdersWithSectors              = 36,
        CertainQuestDone                        = 37,
        LoginSocialNetwork                      = 38,
        UpgradePowerStation                     = 39,
        WinBurgerGame                           = 40,
        CoverBuildingsWithAreaOfEffect          = 41,
        UseCasinoFreeSpin                       = 42,
        ConnectBuildingToRoad                   = 43
    }

    /// <summary>
    /// ICloneable is inherited here, so derived condition interfaces that list it again gain
    /// nothing extra by doing so.
    /// </summary>
    public interface ICondition : ICloneable
    {
        Id<ICondition> ConditionId { get; set; }
        ConditionTypes ConditionType { get; set; }
        int Level { get; set; }
        MapObjectintTypes BuildingType { get; set; }
        /// <summary>
        /// The signal carries an ICondition argument and has no setter, so listeners attach to
        /// whatever instance the implementation supplies.
        /// </summary>
        Signal<ICondition> SignalOnAchived { get; }
        /// <summary>
        /// Settable by any holder of the interface, not only by the implementation.
        /// </summary>
        bool IsAchived { get; set; }
        string Description { get; }

        /// <summary>
        /// Balance data, server state and local state each have their own init method, separate
        /// from InitFromPrototype.
        /// </summary>
        void InitServerBalanceData();
        void InitServerStatesData();
        void InitLocalStateData();
        void InitFromPrototype(ICondition condition);
        /// <summary>
        /// Both methods take no arguments, so what they work on has to be held by the condition
        /// itself.
        /// </summary>
        void StartEvaluateCondition();
        Requirement GetConditionRequirement();
    }
}
