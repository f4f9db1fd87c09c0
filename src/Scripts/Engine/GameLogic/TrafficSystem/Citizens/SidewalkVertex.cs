using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.TrafficSystem.Graph;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Citizens
{
	/// <summary>
	/// Sidewalk point at one corner of a road tile. Its world position is the tile position plus a
	/// per-corner offset.
	/// </summary>
	public class SidewalkVertex : IVertex
	{
		/// <summary> Creates a new sidewalk vertex. </summary>
		/// <param name="roadView">View of a road tile that contains this vertex.</param>
		/// <param name="offset">Offset from road tile's 2d map position to this vertex's 3d world position.</param>
		/// <param name="direction">Direction of this vertex placing within road's 2d map position.</param>
		public SidewalkVertex( RoadMapObjectView roadView, Vector3 offset, Directions direction )
		{
			RoadView = roadView;
			MapPosition = roadView.MapObjectPosition;
			// Map x becomes world x and map y becomes world z at height 0. For example, map (3, 5)
			// with offset (0.4, 0, -0.4) gives (3.4, 0, 4.6).
			WorldPosition = new Vector3( MapPosition.x, 0, MapPosition.y ) + offset;

			Direction = direction;

			IsBlocked = false;
		}

		public Vector3 WorldPosition { get; private set; }
		public RoadMapObjectView RoadView { get; private set; }
		public Vector2 MapPosition { get; private set; }
		public Directions Direction { get; private set; }
		public bool IsBlocked { get; set; }

		/// <summary>
		/// Only the world position changes; the tile, map position and corner stay fixed.
		/// </summary>
		public void SetOffset( Vector3 offset )
		{
			WorldPosition = new Vector3( MapPosition.x, 0, MapPosition.y ) + offset;
		}
	}
}
