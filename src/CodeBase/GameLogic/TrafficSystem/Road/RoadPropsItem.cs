using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Road
{
	/// <summary>
	/// A prop that stands on a road tile (a traffic light at one of the tile's corners, ...);
	/// the tile's RoadPropsView holds them.
	/// </summary>
	public class RoadPropsItem : MonoBehaviour
	{
	}
}
