/*
 * Gives access to the shared TrafficConfig asset and finds the TrafficController for a business
 * sector in a list assigned in the inspector. Its lifecycle overrides do nothing.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.StrangeIoC;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem
{
	public class TrafficManager : AViewMediator, ITrafficManager
	{
		public TrafficConfig TrafficConfig
		{
			get { return _trafficConfig; }
		}

		[SerializeField]
		private TrafficConfig _trafficConfig;

		[SerializeField]
		private List< TrafficController > _trafficControllers;

		protected override void PreRegister()
		{
		}

		protected override void OnRegister()
		{
		}

		protected override void OnRemove()
		{
		}

		/// <summary>
		/// Returns the first controller whose sector id matches, or null when none does.
		/// </summary>
		public TrafficController GetTrafficController( Id< IBusinessSector > businessSectorId )
		{
			foreach ( var controller in _trafficControllers )
			{
				if ( controller.BusinessSectorId == businessSectorId )
				{
					return controller;
				}
			}

			return null;
		}
	}
}
