/*
 * Serializable set of on/off flags, one per hint kind, which Unity can store and show in the
 * inspector.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    [System.Serializable]
    public class HintsSettings
    {
        public bool ShouldConnectBuildingToMainRoad;
        public bool CollectProductPlease;
        public bool WeAreReadyToStartProduction;
        public bool YouNeedElectricity;
        public bool ClaimRewardForQuest;
        public bool ClaimRewardForAchievement;
        public bool YouAreReadyToCompleteOrder;
        public bool NewBuildingsAreAvailable;
        public bool NewQuestAvailable;
        public bool IncreaseWarehouse;
        public bool LetsWatchVideos;
    }
}
