/*
 * Per-user quest data: the player's quest list, its initialization, a lookup by identifier, and
 * counts of active and achieved quests for a given business sector type.
 */
namespace AllaVex.GameLogic.Quests
{
    using System.Collections.Generic;
    using BuildingSystem.City.Models.Api;
    using Assets.LanraRa.Utilities;

    public interface IUserQuestData
    {
        List<IQuest> UserQuestsData { get; set; }

        void InitUserQuest();
        IQuest GetQuestById(Id<IQuest> id);
        int GetActiveQuestsCount(BusinessSectorsTypes sectorType);
        int GetAchievedQuestsCount(BusinessSectorsTypes sectorType);
    }
}
