/*
 * Declares the casino building, whose type always reads Casino; Clone takes a fresh
 * ICasinoBuilding from the binder and copies the base members into it.
 */
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl
{
	public class MCasinoBuilding : MapBuilding, ICasinoBuilding { 
        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.Casino; }
            set { }
        }

        public override object Clone ()
        {
            var cell = this.Binder.GetInstance<ICasinoBuilding>();
            CopyMembersTo(cell);
            return cell;
        }
    }
}
