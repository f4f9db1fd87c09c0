namespace AllaVex.GameLogic.TrafficSystem.Graph
{
	/// <summary>
	/// A directed edge of a traffic graph: it leads to <see cref="End"/> and costs <see cref="Length"/>
	/// (the world distance between its two vertices) to walk or drive along.
	/// </summary>
	public interface IEdge<TVertex>
		where TVertex : IVertex
	{
		TVertex End { get; }

		float Length { get; }
	}
}
