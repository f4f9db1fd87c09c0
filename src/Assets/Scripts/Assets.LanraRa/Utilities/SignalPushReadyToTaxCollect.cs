namespace Assets.LanraRa.Utilities
{
	using strange.extensions.signal.impl;

	/// <summary>
	/// Налоги снова начали копиться: через сколько секунд они будут готовы к сбору
	/// (по нему ставится локальное push-уведомление).
	/// </summary>
	public class SignalPushReadyToTaxCollect : Signal<int>
	{
	}
}
