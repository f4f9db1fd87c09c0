using System.Collections.Generic;

namespace AllaVex.GameLogic.TrafficSystem.Graph
{
	/// <summary>
	/// Finds a way through a traffic graph (RandomPathFinder for the wandering cars and citizens,
	/// ShortestPathFinder for the shortest way).
	/// </summary>
	public interface IPathFinder<TVertex, TEdge>
		where TVertex : IVertex
		where TEdge : IEdge<TVertex>
	{
		/// <summary> The vertices from <paramref name="start"/> to <paramref name="end"/>, both included. </summary>
		IList<TVertex> FindPath(TVertex start, TVertex end, IGraph<TVertex, TEdge> graph);
	}
}
