using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Graph
{
	/// <summary>
	/// A vertex of a traffic graph (a corner of a road tile: <see cref="RoadGraphNode"/> for cars,
	/// SidewalkVertex for citizens). The path finders estimate distances from its world position.
	/// </summary>
	public interface IVertex
	{
		Vector3 WorldPosition { get; }
	}
}
