/*
 * Gives each sector type one cached Id, built from the enum's integer value on first request, so
 * repeated lookups return the same instance. IsSupported accepts only Town, Farm, HeavyIndustry
 * and Global.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
  public static class BusinessSectorExtensions
  {
    static readonly Dictionary<BusinessSectorsTypes, Id<IBusinessSector>> Ids = new Dictionary<BusinessSectorsTypes, Id<IBusinessSector>>();

    public static Id<IBusinessSector> GetBusinessSectorId(this BusinessSectorsTypes sectorType)
    {
      Id<IBusinessSector> id;

      if (Ids.TryGetValue(sectorType, out id))
        return id;

      id = new Id<IBusinessSector>((int)sectorType);
      Ids.Add(sectorType, id);
      return id;
    }
    
    /// <summary>
    /// Any other enum value returns false.
    /// </summary>
    public static bool IsSupported(this BusinessSectorsTypes sectorType)
    {
      switch (sectorType)
      {
        case BusinessSectorsTypes.Town:
        case BusinessSectorsTypes.Farm:
        case BusinessSectorsTypes.HeavyIndustry:
        case BusinessSectorsTypes.Global:
          return true;
        default:
          return false;
      }
    }
  }
}
