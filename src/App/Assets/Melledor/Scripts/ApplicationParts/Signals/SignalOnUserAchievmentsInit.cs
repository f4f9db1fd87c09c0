/*
 * Signal with no payload, dispatched by MUserAchievementsData.Init after its lists are built.
 */
using strange.extensions.signal.impl;
public class SignalOnUserAchievmentsInit : Signal { }
