using System.Collections.Generic;

namespace AllaVex.GameLogic.TrafficSystem.Graph
{
	/// <summary>
	/// A directed traffic graph (RoadsGraph, SidewalkGraph) as the path finders walk it.
	/// </summary>
	public interface IGraph<TVertex, TEdge>
		where TVertex : IVertex
		where TEdge : IEdge<TVertex>
	{
		/// <summary> The edges that leave <paramref name="start"/>; null when the vertex has none. </summary>
		IList<TEdge> GetEdges(TVertex start);
	}
}
