/*
 * Reduces a flags set of attention types to one flag: the first non-None value, in the order
 * Enum.GetValues yields, whose bits are all set, else None.
 */
using System;

namespace Assets.Scripts.Engine.UI.Views.AttentionData
{
	public static class AttentionsTypeExtensions
	{
		public static AttentionsTypes GetOnlyHighest(this AttentionsTypes types)
		{
			foreach (AttentionsTypes attentionsType in Enum.GetValues(typeof(AttentionsTypes)))
			{
				if (attentionsType != AttentionsTypes.None && (types & attentionsType) == attentionsType)
				{
					return attentionsType;
				}
			}
			return AttentionsTypes.None;
		}
	}
}
