/*
 * Intercity road map building whose type always reads IntercityRoad because its setter ignores
 * writes; cloning resolves a new IIntercityRoad through Binder and copies this object's members
 * onto it.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MIntercityRoad : MapBuilding, IIntercityRoad
    {
        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.IntercityRoad; }
            set { }
        }

        public override object Clone()
        {
            var clone = Binder.GetInstance<IIntercityRoad>();
            CopyMembersTo(clone);
            return clone;
        }
    }
}
