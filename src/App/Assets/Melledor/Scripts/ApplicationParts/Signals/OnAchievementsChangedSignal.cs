/*
 * Signal that carries the current list of user achievements after one is removed.
 */
using AllaVex.GameLogic.Achievements;

using strange.extensions.signal.impl;


using System.Collections.Generic;

public class OnAchievementsChangedSignal : Signal<List<IUserAchievement>>
{
}
