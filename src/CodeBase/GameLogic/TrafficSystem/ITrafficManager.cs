namespace AllaVex.GameLogic.TrafficSystem
{
	/// <summary> The traffic of the city scene: its config for the traffic controllers and the decorative cars. </summary>
	public interface ITrafficManager
	{
		TrafficConfig TrafficConfig { get; }
	}
}
