/*
 * Lists plant types with explicit values from 0 to 14 in order; IGrowingPlantData stores one of
 * these per plant.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields
{
    public enum PlantType
    {
        Wheat = 0, 
        Rice = 1, 
        Maize = 2, 
        Rye = 3, 
        Tomato = 4,
        Carrot = 5,
        Salad = 6,
        Cucumber = 7,
        SugarCane = 8,
        Broccoli = 9,
        Eggplant = 10,
        Tea = 11,
        Cola = 12,
        Strawberries = 13,
        Blueberries = 14
    }
}
