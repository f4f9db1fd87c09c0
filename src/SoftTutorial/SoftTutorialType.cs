namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial
{
    /// <summary>
    /// Soft tutorials (how-to hints after the hard tutorial), in the order SoftTutorial launches them.
    /// The server keeps their status by number ("soft_tutorial": {(int)type: 0|1}).
    /// </summary>
    public enum SoftTutorialType
    {
        Electricity = 0,
        IndustrialOrderDesk_ProduceIron = 1,
        IndustrialOrderDesk_CollectIron = 2,
        Casino = 3,
        IntroLevel4 = 4,
        PlantWheat = 5,
        CityOrderDeskSendOrders = 6,
        Cinema = 7,
        WatchCinema = 8,
    }
}
