/*
 * Manages a row of business-sector filter toggles with icons. Awake makes every entry
 * non-interactable, half-transparent and grayscale, and hooks each toggle so any change dispatches
 * SignalOnFilterChanged with this object. SetFilterEnabled later re-enables entries by sector.
 * CurrentSelectedCategory reads or sets the selection through the toggles' isOn state.
 */
namespace AllaVex.Engine.UI.Views.HQ
{
	using System;
	using System.Collections.Generic;
	using Assets.LanraRa.Utilities;
	using AllaVex.Engine.UI.Views.Shared.Filters;
	using strange.extensions.signal.impl;
	using UnityEngine;
	using UnityEngine.UI;

	public class SectorsFilter : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		private Material _grayScaleMaterial;

		[SerializeField]
		private Material _normalMaterial;

		[SerializeField]
		private List<SectorFilter> _sectorFilterList = new List<SectorFilter>();

		private CacheMonobehavior _cacheMonobehavior;

		#endregion

		#region Public Properties

		public CacheMonobehavior CacheMonobehavior
		{
			get
			{
				// Created on first access and reused afterwards.
				return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));
			}
		}

		#endregion

		#region Public Signals

		public Signal<SectorsFilter> SignalOnFilterChanged = new Signal<SectorsFilter>();

		#endregion

		#region Unity Life Cycle

		protected void Awake()
		{
			foreach (var sectorFilter in _sectorFilterList)
			{
				sectorFilter.Toggle.onValueChanged.AddListener(state =>
				{
					// Fires on every change, on or off. The new state is not passed, so receivers
					// must query this object, for example through CurrentSelectedCategory.
					SignalOnFilterChanged.Dispatch(this);
				});

				SetFilterEnabled(false, sectorFilter);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The getter returns the category of the first toggle that is on, or Unsupported when none
		/// is. The setter turns on the first entry with that category whose toggle is off, which
		/// raises onValueChanged and therefore the signal. If every matching toggle is already on,
		/// or none matches, nothing happens.
		/// </summary>
		public AllaVex.GameLogic.BuildingSystem.City.Models.Api.BusinessSectorsTypes CurrentSelectedCategory
		{
			get
			{
				foreach (var sectorFilter in _sectorFilterList)
				{
					if (sectorFilter.Toggle.isOn)
					{
						return sectorFilter.SectorCategory;
					}
				}

				return GameLogic.BuildingSystem.City.Models.Api.BusinessSectorsTypes.Unsupported;
			}
			set
			{
				foreach (var sectorFilter in _sectorFilterList)
				{
					if (sectorFilter.SectorCategory == value && sectorFilter.Toggle.isOn == false)
					{
						sectorFilter.Toggle.isOn = true;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Applies to every entry with the given category, not only the first.
		/// </summary>
		public void SetFilterEnabled(bool isEnabled, AllaVex.GameLogic.BuildingSystem.City.Models.Api.BusinessSectorsTypes filterValue)
		{
			foreach (SectorFilter sectorFilter in _sectorFilterList)
			{
				if (sectorFilter.SectorCategory == filterValue)
				{
					SetFilterEnabled(isEnabled, sectorFilter);
				}
			}
		}

		private void SetFilterEnabled(bool isEnabled, SectorFilter filter)
		{
			filter.Toggle.interactable = isEnabled;
			// Disabled icons drop to alpha 0.5 and use the grayscale material; enabled icons
			// return to alpha 1 and the normal material.
			SetFilterIconOpacity(filter, isEnabled ? 1f : 0.5f);
			filter.Icon.material = isEnabled ? _normalMaterial : _grayScaleMaterial;
		}

		private void SetFilterIconOpacity(SectorFilter filter, float opacity)
		{
			var cachedColor = filter.Icon.color;
			// Keeps the icon's RGB and replaces only the alpha.
			filter.Icon.color = new Color(cachedColor.r, cachedColor.g, cachedColor.b, opacity);
		}

		#endregion
	}

	[Serializable]
	public class SectorFilter : Filter
	{
		public GameLogic.BuildingSystem.City.Models.Api.BusinessSectorsTypes SectorCategory;
		public Image Icon;
	}
}
