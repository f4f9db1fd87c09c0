/*
 * Signal type that carries one ICondition to its listeners and adds no members.
 */
using strange.extensions.signal.impl;
using AllaVex.GameLogic.Quests;
public class OnAchievementUpdateSignal : Signal<ICondition> { }
