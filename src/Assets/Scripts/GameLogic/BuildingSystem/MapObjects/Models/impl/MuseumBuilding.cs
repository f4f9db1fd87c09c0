/*
 * Museum map building with a fixed Museum type and two settable properties for a cup shown over
 * it.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using strange.framework.api;
using Newtonsoft.Json;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
  public class MuseumBuilding : MapBuilding, IMuseumBuilding
  {
    public MuseumBuilding()
    {
      
    }

    public bool IsCupAdded { get; set; }
    public AchievementItem CupOverBuilding { get; set; }

    public override MapObjectintTypes MapObjectType
    {
      get { return MapObjectintTypes.Museum; }
      set { }
    }

    /// <summary>
    /// This class adds nothing to CopyMembersTo for IsCupAdded or CupOverBuilding.
    /// </summary>
    public override object Clone()
    {
      var result = Binder.GetInstance<IMuseumBuilding>();
      CopyMembersTo(result);
      return result;
    }
  }
}
