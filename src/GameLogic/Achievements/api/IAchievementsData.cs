/*
 * Balance data that holds the list of achievement definitions and looks up one of them by its
 * typed Id.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.Achievements.api
{
	public interface IAchievementsData : IGameBalanceData
	{
		List<Achievement> Achievements {get;set;}
		

		Achievement GetAchievementByID(Id<Achievement> ID);

	}
}
