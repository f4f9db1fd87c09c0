using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers
{
    /// <summary>
    /// –°–∏–≥–Ω–∞–ª(–æ—Ç–ø—Ä–∞–≤–ª—è–µ—Ç—Å—è) –Ω–∞ –∞–≤—Ç–æ—Å–≤–∞–π–ø / –∞–≤—Ç–æ—Å—Ç–µ–ø / –∞–≤—Ç–æ–∑—É–º –∫–∞–º–µ—Ä–∞.
	/// –û–ø—Ä–µ–¥–µ–ª—è–µ—Ç—Å—è –ø–æ –ø–æ—Å–ª–µ–¥–Ω–µ–º—É –ø–∞—Ä–∞–º–µ—Ç—Ä—É(—Å–º. —Ñ—É–Ω–∫—Ü–∏—è Dispatch() flOnEndMove, flOnEndZoom).
    /// </summary>
    public class SignalOnAutoSwipeCamera : Signal<Vector3F, CameraSwipeMode, float, bool>
    {
    }
}
