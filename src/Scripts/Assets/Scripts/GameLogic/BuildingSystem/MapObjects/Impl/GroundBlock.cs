/*
 * A one-by-one ground block map object: the constructor sets its size, the type property always
 * reads GroundBlock because its setter ignores writes, and cloning resolves a new IGroundBlock
 * through Binder and copies members onto it.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Impl
{
    public class GroundBlock : MMapObject, IGroundBlock
    {
        public GroundBlock()
        {
            Dimensions = new Vector2F(1, 1);
        }

        public override MapObjectintTypes MapObjectType
        {
            get { return MapObjectintTypes.GroundBlock; }
            set { }
        }
        
        public override object Clone()
        {
            var clone = Binder.GetInstance<IGroundBlock>();
            CopyMembersTo(clone);
            return clone;
        }
    }
}
