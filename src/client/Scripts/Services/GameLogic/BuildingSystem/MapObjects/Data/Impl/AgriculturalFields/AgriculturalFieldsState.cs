/*
 * Lists field states in default numbering, with Empty as zero followed by three progress stages.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields
{
    public enum AgriculturalFieldState
    {
        Empty,
        Progress1,
        Progress2,
        Progress3
    }
}
