namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
	/// <summary>
	/// The business sector that the buildings shop shows the buildings of (its sector filter toggles). The values are
	/// the ids of the business sectors (<see cref="BusinessSectorsTypes"/>); None: no sector chosen.
	/// </summary>
	public enum SectorsFilterType
	{
		None = 0,
		Town = 1,
		HeavyIndustry = 3,
		Farm = 5
	}
}
