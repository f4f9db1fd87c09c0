/*
 * Tutorial step that completes once roads exist at every position in NeedPositionsList within the
 * action's sector. Before activation it scans the sector map for those roads. On activation it
 * records the matching roads already present, then follows the road create and remove signals and
 * completes when the tracked count equals the required count. DoCompleteAction removes the
 * listeners before the base completion runs.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    using GameLogic.BuildingSystem.City.Models.Api;
    using System.Collections.Generic;
    using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using GameLogic.BuildingSystem.CityMap.Models.Api;
    using GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.Engine.BuildingSystem.MapObjects;
    using UnityEngine;
    using Assets.LanraRa.Utilities;

    public class TutorialActionBuildRoad : TutorialAction
    {
        /// <summary>
        /// Position where we need road.
        /// </summary>
		public List<Vector2F> NeedPositionsList;

		/// <summary>
		/// Current road situation.
		/// </summary>
		private List<Vector2> _currentPositions;
		
		[Inject]
		public SignalTutorialRoadCreate jSignalRoadCreate { get; set; }

		[Inject]
	    public SignalTutorialRoadRemove jSignalRoadRemove { get; set; }

	    
	    /// <summary>
	    /// Returns true if the parent dependency is met, or if every needed position holds a road;
	    /// an empty NeedPositionsList also returns true.
	    /// </summary>
	    public override bool PreActivateIsCompletedCheck()
	    {
		    if (ParentFunc != null && ParentFunc())
		    {
			    return true;
		    }
		    
		    
		    var MapView = jGameManager.GetMapView(SectorID.GetBusinessSectorId());
			    
		    foreach (var needPosition in NeedPositionsList)
		    {
			    bool roadExist = false;
			    foreach (var mapObject in MapView.Objects)
			    {
				    if (mapObject.MapObjectModel!=null)
				    {
					    // Map positions are cast to int before they are compared with the needed
					    // position's intX and intY, so (int)3.7 compares as 3.
					    if (mapObject.MapObjectModel.MapObjectType == MapObjectintTypes.Road
					        && (int)mapObject.MapObjectPosition.x == needPosition.intX
					        && (int)mapObject.MapObjectPosition.y == needPosition.intY)
					    {
						    roadExist = true;
						    break;
					    }
				    }
			    }

			    if (!roadExist)
			    {
				    return false;
			    }
		    }

		    return true;
	    }
	    
		public override void Activate()
		{
			// Required variables initialization.
			base.Activate();
			// Rebuilt on each activation so that only roads present now are counted; the Contains
			// check keeps duplicates out.
			_currentPositions = new List<Vector2>();
			foreach (var mapObject in jGameManager.GetMapView(SectorID.GetBusinessSectorId()).Objects)
				if (mapObject.MapObjectModel != null && mapObject.MapObjectModel.MapObjectType == MapObjectintTypes.Road
				    && !_currentPositions.Contains(mapObject.MapObjectPosition) && IsNeedPosition(mapObject.MapObjectPosition))
					_currentPositions.Add(mapObject.MapObjectPosition);
			
			// Subscribed after the initial scan, so later road changes update the list built
			// above.
			jSignalRoadCreate.AddListener(OnRoadWasCreated);
			jSignalRoadRemove.AddListener(OnRoadWasRemoved);					
		}

		public override void DoCompleteAction(bool isCancel = false)
		{	
			jSignalRoadCreate.RemoveListener(OnRoadWasCreated);
			jSignalRoadRemove.RemoveListener(OnRoadWasRemoved);
			base.DoCompleteAction(isCancel);
		}


		#region callbacks

		/// <summary>
		/// Occurs when road was put into the necessary coords.
		/// </summary>
		private void OnRoadWasCreated(RoadMapObjectView obj)
		{
			// A road is tracked only if it sits on a needed position and its exact position is not
			// already in the list.
			if (!this._currentPositions.Contains(obj.MapObjectPosition) && this.IsNeedPosition(obj.MapObjectPosition))
			{
				this._currentPositions.Add(obj.MapObjectPosition);
			}
			
			this.CheckPositions();
		}

		/// <summary>
		/// Occurs when road was remove to necessary location.
		/// </summary>
		private void OnRoadWasRemoved(RoadMapObjectView obj)
		{
			// Uses exact Vector2 equality, so only a position added earlier gets removed.
			if (this._currentPositions.Contains(obj.MapObjectPosition))
			{
				this._currentPositions.Remove(obj.MapObjectPosition);
			}
			
			this.CheckPositions();
		}

		#endregion

		#region private methods

		/// <summary>
		/// Check if action is complete.
		/// </summary>
		private void CheckPositions()
		{
			// With three needed positions, the third matching road brings the count to 3 and
			// completes the action; a removal lowers the count and defers completion.
			if (this._currentPositions.Count == this.NeedPositionsList.Count)
			{
				this.DoCompleteAction(false);
			}
		}

		/// <summary>
		/// Check if position is one of the needed positions.
		/// </summary>
		private bool IsNeedPosition(Vector2 position)
		{
			foreach (var needPosition in this.NeedPositionsList)
			{
				if ((int)position.x == needPosition.intX && (int)position.y == needPosition.intY)
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
