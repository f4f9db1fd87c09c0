/*
 * Lists price combinations of soft, hard and resource costs, numbered 1 to 7.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public enum PriceType
    {
        OnlySoft = 1,
        OnlyHard = 2,
        OnlyResources = 3,
        SoftAndHard = 4,
        SoftAndResources = 5,
        HardAndResources = 6,
        SoftHardResources = 7
    }
}
