/*
 * Signal that carries an achievement and the award actions granted for it.
 */
using strange.extensions.signal.impl;
using AllaVex.GameLogic.Achievements;
using System.Collections.Generic;
using AllaVex.GameLogic.Quests;

public class SignalOnAwardTaken : Signal<IUserAchievement, List<IAwardAction>> {}
