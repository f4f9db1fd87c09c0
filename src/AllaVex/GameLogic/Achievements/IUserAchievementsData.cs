/*
 * Per-user achievement state: a list of user achievements, a list of completed ones, a read-only
 * unclaimed count and an Init setup step.
 */
using System.Collections.Generic;

namespace AllaVex.GameLogic.Achievements
{
	public interface IUserAchievementsData
	{
		List<IUserAchievement> UserAchievements {get;set;}
		
		List<IUserAchievement> CompletedAchievements {get;set;}
		
	    int UnclaimedAchivementAmount { get; }

		void Init();
	}
}
