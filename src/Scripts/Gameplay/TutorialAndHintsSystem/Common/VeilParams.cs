/*
 * Plain settings for a tutorial veil: drag target, pointer mode, rect offsets, tint and sibling
 * offset. Default gives tap mode, zero offsets and a fully transparent tint.
 */
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
	public class VeilParams 
	{
		public GameObject DragTargetObject;
		public PointerMode PointerMode = PointerMode.Tap;
		public Vector2 OffsetMin;
		public Vector2 OffsetMax;
		public Color TintColor = new Color(0f, 0f, 0f, 0f);
		public int SiblingOffset = -1;
		public static VeilParams GetVeilParamWithOffsets(float offsetLeft, float offsetBottom, float offsetRight, float offsetTop)
		{
			return new VeilParams() 
			{
				OffsetMin = new Vector2(offsetLeft, offsetBottom),
				OffsetMax = new Vector2(offsetRight, offsetTop)
			};
		}
		/// <summary>
		/// Uniform variant: an offset of 10 gives OffsetMin (10, 10) and OffsetMax (10, 10).
		/// </summary>
		public static VeilParams GetVeilParamWithOffsets(float offset)
		{
			return GetVeilParamWithOffsets(offset, offset, offset, offset);
		}
		public static VeilParams Default
		{
			get
			{
				return new VeilParams { PointerMode = PointerMode.Tap };
			}
		}
	}
}
