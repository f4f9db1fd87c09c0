using System;
using AllaVex.Engine.BuildingSystem.MapObjects;

namespace AllaVex.GameLogic.TrafficSystem
{
	public static class DirectionsExtensions
	{
		/// <summary>
		/// For an edge between two corner vertices of one road tile, the direction of the neighbouring road
		/// that lies across the side of the tile joining the two corners:
		/// LeftTop + RightTop → LeftTop, LeftTop + LeftBottom → LeftBottom,
		/// RightTop + RightBottom → RightTop, LeftBottom + RightBottom → RightBottom
		/// (the same pairing as the edges made to an adjacent road in the sidewalk and road graphs).
		/// </summary>
		public static Directions ToAdjacentRoadToEdge( this Directions startCorner, Directions endCorner )
		{
			if ( IsPair( startCorner, endCorner, Directions.LeftTop, Directions.RightTop ) )
				return Directions.LeftTop;

			if ( IsPair( startCorner, endCorner, Directions.LeftTop, Directions.LeftBottom ) )
				return Directions.LeftBottom;

			if ( IsPair( startCorner, endCorner, Directions.RightTop, Directions.RightBottom ) )
				return Directions.RightTop;

			if ( IsPair( startCorner, endCorner, Directions.LeftBottom, Directions.RightBottom ) )
				return Directions.RightBottom;

			throw new ArgumentException( string.Format( "Corners {0} and {1} do not share a side of the tile", startCorner, endCorner ) );
		}

		private static bool IsPair( Directions a, Directions b, Directions first, Directions second )
		{
			return ( a == first && b == second ) || ( a == second && b == first );
		}
	}
}
