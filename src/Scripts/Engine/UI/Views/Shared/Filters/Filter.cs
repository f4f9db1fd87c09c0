using System;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.Shared.Filters
{
	/// <summary>
	/// One toggle of a filter bar (trade categories, products, sectors): the derived filters add what the toggle selects.
	/// </summary>
	[Serializable]
	public class Filter
	{
		public Toggle Toggle;
	}
}
