namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    /// <summary>
    /// Hint kinds, in the order of HintsSettings and HintsSystem.FindTroublesForHintType.
    /// The hints balance (v1/game/hint) names them by number ("id").
    /// </summary>
    public enum HintType
    {
        ShouldConnectBuildingToMainRoad = 0,
        CollectProductPlease = 1,
        WeAreReadyToStartProduction = 2,
        YouNeedElectricity = 3,
        ClaimRewardForQuest = 4,
        ClaimRewardForAchievement = 5,
        YouAreReadyToCompleteOrder = 6,
        NewBuildingsAreAvailable = 7,
        NewQuestAvailable = 8,
        IncreaseWarehouse = 9,
        LetsWatchVideos = 10,
    }
}
