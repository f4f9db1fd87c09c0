/*
 * Positions an area-of-effect shape relative to a building. Both methods start from half the
 * building size and, per AoeLayout, add or subtract the aoe size on each axis. The Vector3 version
 * puts the second axis on world z with y at 0, while the Vector2 version returns the same numbers
 * flat. A layout with no case returns the zero vector, while Center returns half the building
 * size.
 */
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects
{
	public static class AoeUtlitis
	{
		public static Vector3 GetAoeOffsetPosition(AoeLayout layout, Vector2 buildingSize, Vector2 aoeSize)
		{
			Vector3 offset = default(Vector3);

			Vector2 half = buildingSize * 0.5f;

			switch (layout)
			{
				case AoeLayout.Center:
					offset += new Vector3(half.x, 0, half.y);
					break;
				case AoeLayout.BottomRight:
					// Example: a 4x2 building with a 3x3 aoe gives (3+2, 0, 3+1) = (5, 0, 4).
					offset += new Vector3(aoeSize.x + half.x, 0, aoeSize.y + half.y);
					break;
				case AoeLayout.BottomLeft:
					offset += new Vector3(aoeSize.x + half.x, 0, -aoeSize.y+half.y);
					break;
				case AoeLayout.TopRight:
					offset += new Vector3(-aoeSize.x + half.x, 0, aoeSize.y+ half.y);
					break;
				case AoeLayout.TopLeft:
					offset += new Vector3(-aoeSize.x + half.x, 0, -aoeSize.y + half.y);
					break;
			}

			return offset;
		}

		public static Vector2 GetAoeOffsetPosition2(AoeLayout layout, Vector2 buildingSize, Vector2 aoeSize)
		{
			Vector2 offset = default(Vector2);

			Vector2 half = buildingSize * 0.5f;

			switch (layout)
			{
				case AoeLayout.Center:
					offset += new Vector2(half.x, half.y);
					break;
				case AoeLayout.BottomRight:
					offset += new Vector2(aoeSize.x + half.x,  aoeSize.y + half.y);
					break;
				case AoeLayout.BottomLeft:
					offset += new Vector2(aoeSize.x + half.x,  -aoeSize.y + half.y);
					break;
				case AoeLayout.TopRight:
					offset += new Vector2(-aoeSize.x + half.x,  aoeSize.y + half.y);
					break;
				case AoeLayout.TopLeft:
					offset += new Vector2(-aoeSize.x + half.x,  -aoeSize.y + half.y);
					break;
			}

			return offset;
		}
	}
}
