/*
 * A hint being shown: its HintType, its balance entry and the ids of the building, building type,
 * sector, achievement, quest or order slot it points to.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Quests;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public interface IHint
    {
        HintType HintType { get; set; }

        /// <summary>
        /// The balance entry for this hint's kind, read-only here.
        /// </summary>
        IHintBalanceItem BalanceData { get; }

        Id<IMapObjectType> TroubleBuildingTypeID { get; set; }

        Id<IMapObject> TroubleBuildingID { get; set; }

        Id<IBusinessSector> TargetSector { get; set; }

        Id<Achievement> TargetAchievementID { get; set; }

        Id<IQuest> TargetQuestID { get; set; }

        Id<IOrderSlot> OrderID { get; set; }
    }
}
