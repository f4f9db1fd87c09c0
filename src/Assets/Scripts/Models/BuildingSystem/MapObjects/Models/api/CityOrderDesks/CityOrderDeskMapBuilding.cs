/*
 * Models the city order desk as a map building that needs no road, always counts as functional and
 * clones itself through the Binder. Its attention check adds the order desk flag on top of the
 * base troubles when the desk is unlocked and some truck is either back with a reward or standing
 * by with every slot loaded or coverable from current stock.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Utilities;
using strange.extensions.signal.impl;
using UnityEngine;
using Newtonsoft.Json;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.CityOrderDesks
{
	public class CityOrderDeskMapBuilding : MapBuilding, ICityOrderDeskMapBuilding
	{
		#region Injects
		[Inject]
		public ICityOrderDesk jCityOrderDesk { get; set; }
		#endregion

		[JsonIgnore]
		public override bool IsNeedRoad
		{
			get
			{
				return false;
			}
		}

		[JsonIgnore]
		public override MapObjectintTypes MapObjectType
		{
			get { return MapObjectintTypes.CityOrderDesk; }
			set { }
		}
		public override object Clone()
		{
			// The copy is resolved from the Binder and then filled by CopyMembersTo, so it is a
			// fresh instance of whatever ICityOrderDeskMapBuilding is bound to.
			ICityOrderDeskMapBuilding result = Binder.GetInstance<ICityOrderDeskMapBuilding>();
			CopyMembersTo(result);
			return result;
		}
		public override bool IsFunctional()
		{
			return true;
		}

		protected override void AddTroubles(AttentionData data)
		{
			base.AddTroubles(data);
			if (jCityOrderDesk != null && jCityOrderDesk.OrderTrucks != null)
			{
				// A locked desk never gets the order desk flag, though the base troubles above
				// still apply.
				if (!IsLocked)
				{
					bool allProductsLoaded = false;
					foreach (KeyValuePair<int, IOrderTruck> orderTruck in jCityOrderDesk.OrderTrucks)
					{
						// The first truck found back with a reward sets the flag and ends the
						// scan.
						if (orderTruck.Value.CurrentStatus == TruckStatus.ReturnedWithReward)
						{
							FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.CityOrderDesk);
							return;
						}

						// Only Standby trucks are checked for readiness; trucks in a trip or in
						// any other state are skipped.
						if (orderTruck.Value.CurrentStatus != TruckStatus.Standby)
						{
							continue;
						}

						// j counts slots that are loaded or coverable from stock, and the flag
						// needs all of them: with 3 slots, it is set only when the third
						// qualifying slot is counted. A truck with no slots never qualifies, since
						// the count check sits inside the loop.
						int j = 0;
						foreach (ITruckSlot slot in orderTruck.Value.TruckSlots)
						{
							if (slot.IsProductsEnoughToLoad || slot.IsLoaded)
							{
								j++;
								if (j >= orderTruck.Value.TruckSlots.Count)
								{
									allProductsLoaded = true;
									break;
								}
							}
						}

						if (allProductsLoaded)
						{
							FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.CityOrderDesk);
							return;
						}
					}
				}
			}
		}
	}

}
