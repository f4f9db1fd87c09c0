/*
 * Signal whose payload is the whole user achievements data model.
 */
using strange.extensions.signal.impl;
using AllaVex.GameLogic.Achievements;
public class SignalOnUserAchievementsDataLoaded : Signal<IUserAchievementsData> { }
