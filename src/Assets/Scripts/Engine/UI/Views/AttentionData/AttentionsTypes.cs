using System;

namespace Assets.Scripts.Engine.UI.Views.AttentionData
{
	/// <summary>
	/// What a building calls the player's attention for (the icon over it); a building may have several at once
	/// (flags). Ordered by priority: the icon shown is that of the lowest flag set (<see cref="AttentionsTypeExtensions.GetOnlyHighest"/>).
	/// </summary>
	[Flags]
	public enum AttentionsTypes
	{
		None = 0,
		/// <summary>The same as <see cref="None"/>: nothing to show.</summary>
		Empty = None,
		BuildingLocked = 1 << 0,
		Road = 1 << 1,
		Electricity = 1 << 2,
		CinemaAd = 1 << 3,
		OrderDesk = 1 << 4,
		CityOrderDesk = 1 << 5,
		Crystals = 1 << 6,
		Achievement = 1 << 7,
		Coin = 1 << 8,
		CustomProductToLoad = 1 << 9,
		TradeProductBought = 1 << 10,
		ReadyForUpgrade = 1 << 11,
		QuestsAchieved = 1 << 12,
		QuestsAvailable = 1 << 13
	}
}
