/*
 * Holds a width and height whose fields map to the JSON keys width and height.
 */
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api
{
	public class MapSize
	{
		[JsonProperty("width")] public int Width;
		[JsonProperty("height")] public int Height;
	}
}
