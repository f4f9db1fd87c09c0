namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
	using System.Collections.Generic;
	using AllaVex.GameLogic.Auction;
	using LanraRa.UtilitesEngine;

	/// <summary>
	/// Filter class for each filter type in the shop
	/// </summary>
	public class ShopFilterData
	{
		#region Fields

		#endregion


		#region Properties

		/// <summary>
		/// Container for the remaining time to the time to update the filter
		/// </summary>
		public ITimer FilterTimer;

		/// <summary>
		/// Refresher bool for the filter buuton
		/// </summary>
		public bool IsRefreshButtonAvailable;

		/// <summary>
		/// Current filter lot cache in use
		/// </summary>
		public List<ILot> FilterLots;

		#endregion
	}
}
