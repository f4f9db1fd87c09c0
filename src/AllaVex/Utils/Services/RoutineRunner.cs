using UnityEngine;

namespace AllaVex.Utils.Services
{
	/// <summary>
	/// The MonoBehaviour that runs the coroutines of IRoutineRunner's users (the context puts it on the context view),
	/// so they live as long as the game.
	/// </summary>
	public class RoutineRunner : MonoBehaviour, IRoutineRunner
	{
	}
}
