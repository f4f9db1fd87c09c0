/*
 * Business sector entry: its typed sector Id plus a name string.
 */
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
	public interface IBusinessSector
	{
		    Id<IBusinessSector> BusinessSectorType { get; set; }

		    string BusinessSectorName { get; set; }
		
	}
}
