/*
 * Declares the burger map building: its type always reads Burger whatever is assigned, and Clone
 * asks the binder for an IBurgerBuilding and copies the base members into it, so the clone's class
 * depends on that binding.
 */
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MBurgerBuilding : MapBuilding, IBurgerBuilding {
        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.Burger; }
            set { }
        }

        public override object Clone ()
        {
            var burgerProductionBuilding = Binder.GetInstance<IBurgerBuilding>();
            CopyMembersTo(burgerProductionBuilding);
            return burgerProductionBuilding;
        }
    }
}
