/*
 * Holds the tunable traffic settings as a ScriptableObject asset: per-tile-type corner offset
 * tables for roads and for sidewalks, scale factors for vehicles and pedestrians, and traffic
 * light durations. Each lookup scans its list for the first entry whose TileType matches and falls
 * back to a default entry. Each entry maps one of four corner directions to an offset vector.
 */
using UnityEngine;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.TrafficSystem.Road;
using System.Collections.Generic;

namespace AllaVex.GameLogic.TrafficSystem
{
	[CreateAssetMenu( fileName = "TrafficConfig", menuName = "Traffic System/Traffic Config", order = 999 )]
	public class TrafficConfig : ScriptableObject
	{
		[SerializeField]
		private List< RoadTileNodeConfig > _roadTileNodeConfigs;

		[SerializeField]
		[Tooltip( "Tile type is ignored" )]
		private RoadTileNodeConfig _defaultRoadTileNodeConfig;

		[SerializeField]
		private List< RoadTileNodeConfig > _sidewalkTileConfigs;

		[SerializeField]
		[Tooltip( "Tile type is ignored" )]
		private RoadTileNodeConfig _defaultSidewalkTileConfig;

		/// <summary>
		/// TrafficController multiplies Vector3.one by this value to set each vehicle's local
		/// scale, so 1.5 makes vehicles one and a half times their prefab size.
		/// </summary>
		[SerializeField]
		[Range( 1, 2 )]
		private float _locomotorScaleFactor = 1.0f;

		[SerializeField]
		[Range( 1, 2 )]
		private float _citizenScaleFactor = 1.0f;

		[SerializeField]
		[Tooltip( "Duration is in seconds" )]
		[Range( 1, 100 )]
		private float _greenLightDuration = 5;

		[SerializeField]
		[Tooltip( "Duration is in seconds" )]
		[Range( 1, 100 )]
		private float _pedestrianLightDuration = 3;

		public float LocomotorScaleFactor
		{
			get { return _locomotorScaleFactor; }
		}

		public float CitizenScaleFactor
		{
			get { return _citizenScaleFactor; }
		}

		public float GreenLightDuration
		{
			get { return _greenLightDuration; }
		}

		public float PedestrianLightDuration
		{
			get { return _pedestrianLightDuration; }
		}

		/// <summary>
		/// Returns the first matching entry, so if two entries share a tile type the earlier one
		/// wins. An unmatched type, or an empty list, yields the default entry.
		/// </summary>
		public RoadTileNodeConfig GetRoadTileNodeConfig( RoadTileType tileType )
		{
			foreach ( var config in _roadTileNodeConfigs )
			{
				if ( config.TileType == tileType )
				{
					return config;
				}
			}

			return _defaultRoadTileNodeConfig;
		}

		/// <summary>
		/// Uses the same first-match-then-default lookup as GetRoadTileNodeConfig, but over the
		/// sidewalk list.
		/// </summary>
		public RoadTileNodeConfig GetSidewalkTileConfig( RoadTileType tileType )
		{
			foreach ( var config in _sidewalkTileConfigs )
			{
				if ( config.TileType == tileType )
				{
					return config;
				}
			}

			return _defaultSidewalkTileConfig;
		}
	}

	[System.Serializable]
	public class RoadTileNodeConfig
	{
		public RoadTileType TileType;
		public Vector3		LeftTop;
		public Vector3		LeftBottom;
		public Vector3		RightTop;
		public Vector3		RightBottom;

		/// <summary>
		/// Any Directions value other than the four corners falls through the switch and gets
		/// Vector3.zero.
		/// </summary>
		public Vector3 GetOffset( Directions direction )
		{
			switch ( direction )
			{
				case Directions.LeftTop:
					return LeftTop;
				case Directions.LeftBottom:
					return LeftBottom;
				case Directions.RightTop:
					return RightTop;
				case Directions.RightBottom:
					return RightBottom;
			}

			return Vector3.zero;
		}
	}
}
