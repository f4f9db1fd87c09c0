namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    /// <summary>
    /// Steps of the hard (forced) tutorial, in the order the player goes through them.
    /// The server keeps the step as a number ("tutorial_step", JumpStep sends (int)step) and
    /// HardTutorial.StepCompleted moves to the next one with CurrentStep + 1, so the steps that
    /// StepCommand* handle are numbered one after another.
    /// </summary>
    public enum StepType
    {
        None = 0,

        // played by ShowStorylineCommand; with BuildSettings.SkipStoryline a new player starts at InitilizationTutorial
        Storyline = 1,

        // town: the first road, the warehouse and the first residental
        BuildRoadForCityHall = 2,
        MoveWarehouseToRoad = 3,
        BuildResidental = 4,
        FastFinishBuildResidental = 5,
        UpgradeResidentalWithProducts = 6,
        BuildSecondResidental = 7,
        FastFinishBuildSecondResidental = 8,
        CollectTaxes = 9,

        // the first goal (quest 1): happiness building
        BuildHappinesBuilding = 10,
        FastFinishBuildHappinesBuilding = 11,
        ChangeHappinessBuildingAoe = 12,
        CollectRewardsForFirstGoal = 13,

        // the second goal (quest 2): third residental, the heavy industry sector, iron and metal bars
        BuildThirdResidental = 14,
        FastFinishBuildThirdResidental = 15,
        UpgradeThirdResidentalToFirstLevel = 16,
        UnlockHeavySector = 17,
        ProduceIron = 18,
        CollectIron = 19,
        UpgradeSecondResidentalWithProducts = 20,
        UnlockSecondSlotInMine = 21,
        ProduceTwoIron = 22,
        CollectTwoIron = 23,
        BuildMetalBarsFactory = 24,
        FastFinishBuildMetalBarsFactory = 25,
        ChangeSolarPanelAoe = 26,
        StartProduceMetalBar = 27,
        CollectMetalbar = 28,
        UpgradeThirdResidental = 29,
        Congrats = 30,
        CongratsTwo = 31,

        // IsTutorialCompleted: CurrentStep >= TutorialFinished (the same 1000 the server used before)
        TutorialFinished = 1000,

        // after the tutorial (MinePanelView lays its bottom buttons out for it)
        GoInform = 1001,

        // the first step after the storyline
        InitilizationTutorial = BuildRoadForCityHall,

        // names HudView compares with: from these steps on the HUD shows its parts
        s3_SelectHouseBtn = BuildResidental,
        s3_11_SelectPeopleOnMarket = FastFinishBuildResidental,
        s7_20_ConstructionPanelIsVisible = BuildMetalBarsFactory,
    }
}
