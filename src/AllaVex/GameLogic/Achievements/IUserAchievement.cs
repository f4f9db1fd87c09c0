using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Achievements.impl;

namespace AllaVex.GameLogic.Achievements
{
	/// <summary>
	/// Достижение игрока: ссылка на балансовое достижение и его состояние (заработано, награда взята).
	/// </summary>
	public interface IUserAchievement
	{
		Id<Achievement> BalanceID { get; set; }

		/// <summary>
		/// 1 - награда за достижение получена
		/// </summary>
		int AwardTaken { get; set; }

		bool IsEarned { get; set; }

		Achievement GetBalanceAchievementObject();

		void InitWithProgress();

		void TakeAward(Action succesCallback, Action failCallback);
	}
}
