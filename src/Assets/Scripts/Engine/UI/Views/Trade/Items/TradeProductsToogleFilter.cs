using AllaVex.Engine.UI.Views.Shared.Filters;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
	using System;

    /// <summary>
	/// Instance of the auction toggle for the products filter.
	/// </summary>
	[Serializable]
	public class TradeProductsToogleFilter : Filter
	{
		/// <summary>
		/// Also used as the index into LevelsForFilters when checking level availability.
		/// </summary>
		public ProductsFilterType ProductsFilterCategory;
	}
}
