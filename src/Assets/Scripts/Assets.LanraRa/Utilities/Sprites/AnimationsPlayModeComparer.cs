/*
 * Compares play modes with == and hashes each one by its int cast, so equal values always share a
 * hash.
 */
namespace Assets.LanraRa.Utilities.Sprites
{
	using System.Collections.Generic;

	public struct AnimationsPlayModeComparer : IEqualityComparer<AnimationsPlayMode>
	{
		public bool Equals(AnimationsPlayMode x, AnimationsPlayMode y)
		{
			return x == y;
		}

		public int GetHashCode(AnimationsPlayMode obj)
		{
			return (int)obj;
		}
	}
}
