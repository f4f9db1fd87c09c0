/*
 * Sector filter tabs for the shop, each pairing a toggle with a sector type. A toggle is usable
 * only for sectors the player has. When a toggle turns on and the selected category changes,
 * SignalOnFilterChanged fires with this view. Listeners exist only while the component is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AllaVex.Engine.UI.Views.Shared.Filters;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
	/// <summary>
	/// Serializable so the toggle-to-sector pairs can be set in the inspector list.
	/// </summary>
	[Serializable]
	public class ShopSectorsFilterToogle : Filter
	{
		public SectorsFilterType SectorsFilterType;
	}

	public class ShopSectorsFilter : View
	{
		[SerializeField] private List<ShopSectorsFilterToogle> _sectorsFilterList;

		[Inject] public IPlayerProfile jPlayerProfile { get; set; }

		public Signal<ShopSectorsFilter> SignalOnFilterChanged = new Signal<ShopSectorsFilter>();

		private SectorsFilterType _lastFilter;

		/// <summary>
		/// Removes the same listeners OnEnable adds, so enabling again does not stack handlers.
		/// </summary>
		private void OnDisable()
		{
			foreach (ShopSectorsFilterToogle filter in _sectorsFilterList)
			{
				filter.Toggle.onValueChanged.RemoveListener(OnSomeFilterValueChanged);
			}
		}

		private void OnEnable()
		{
			foreach (ShopSectorsFilterToogle filter in _sectorsFilterList)
			{
				filter.Toggle.onValueChanged.AddListener(OnSomeFilterValueChanged);

				// Interactable only if some available business sector's Value equals the filter
				// type's numeric value.
				filter.Toggle.interactable = this.jPlayerProfile.AvailableBusinessSectors.Any(sector =>
					sector.Value == (int)filter.SectorsFilterType);
			}
		}

		private void OnSomeFilterValueChanged(bool state)
		{
			// A switch also fires for the toggle turning off; only an on event that changes the
			// category dispatches, so each switch is reported once.
			if (state && _lastFilter != CurrentSelectedCategory)
			{
				_lastFilter = CurrentSelectedCategory;
				SignalOnFilterChanged.Dispatch(this);
			}
		}

		public SectorsFilterType CurrentSelectedCategory
		{
			get
			{
				// First toggle that is on, in list order, or None when all are off.
				foreach (ShopSectorsFilterToogle filter in _sectorsFilterList)
				{
					if (filter.Toggle.isOn)
						return filter.SectorsFilterType;
				}
				return SectorsFilterType.None;
			}
			set
			{
				foreach (ShopSectorsFilterToogle filter in _sectorsFilterList)
				{
					// Turning a toggle on raises onValueChanged, which dispatches while enabled; a
					// value with no entry, or already on, changes nothing.
					if (filter.SectorsFilterType == value && !filter.Toggle.isOn)
					{
						filter.Toggle.isOn = true;
						return;
					}
				}
			}
		}

		/// <summary>
		/// _lastFilter is kept, so turning the previously chosen toggle back on later dispatches
		/// nothing.
		/// </summary>
		public void DisableAllFilters()
		{
			foreach (ShopSectorsFilterToogle filter in _sectorsFilterList)
			{
				filter.Toggle.isOn = false;
			}
		}
	}
}
