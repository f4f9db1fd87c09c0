using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers
{
	/// <summary>
	/// –°–∏–≥–Ω–∞–ª(–æ—Ç–ø—Ä–∞–≤–ª—è–µ—Ç—Å—è) –Ω–∞ –∞–≤—Ç–æ–∑—É–º –∫–∞–º–µ—Ä–∞.
	/// –¢–∞–∫–∂–µ –æ–ø—Ä–µ–¥–µ–ª—è–µ—Ç—Å—è –ø–æ –ø–æ—Å–ª–µ–¥–Ω–µ–º—É –ø–∞—Ä–∞–º–µ—Ç—Ä—É(—Å–º. —Ñ—É–Ω–∫—Ü–∏—è Dispatch() flOnEndZoom).
	/// </summary>
	public class SignalOnAutoZoomCamera : Signal<float, float, bool>
	{
	}
}
