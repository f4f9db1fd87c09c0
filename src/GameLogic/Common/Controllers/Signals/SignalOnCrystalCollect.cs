using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.Common.Controllers.Signals
{
	/// <summary>The player collected the crystals of a finished research in the laboratory.</summary>
	public class SignalOnCrystalCollect : Signal
	{
	}
}
