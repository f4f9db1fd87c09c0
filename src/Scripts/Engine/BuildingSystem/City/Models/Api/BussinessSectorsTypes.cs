/*
 * Business sector kinds with explicit, non-contiguous integer codes, so casting an int such as 2
 * or 4 gives an unnamed value.
 */
namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
	public enum BusinessSectorsTypes
		{
			Unsupported = -1,
			Global = 0,
			Town = 1,
			HeavyIndustry = 3,
			Farm = 5
		}
	}
