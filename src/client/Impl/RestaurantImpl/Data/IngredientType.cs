/*
 * Lists burger ingredients numbered from one, so zero matches no named ingredient.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data
{
    public enum IngredientType
    {
        BunTop = 1,
        Meat = 2,
        Salad = 3,
        Tomato = 4,
        Cucumber = 5,
        Onion = 6,
        Cheese = 7
    }
}
