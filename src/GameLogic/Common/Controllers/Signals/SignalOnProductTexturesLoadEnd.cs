/*
 * Parameterless signal, declared with the fully qualified Signal base type.
 */
namespace AllaVex.GameLogic.Common.Controllers.Signals
{
	public class SignalOnProductTexturesLoadEnd : global::strange.extensions.signal.impl.Signal
	{
	}
}
