/*
 * Plain data holder pairing an attention type with needed and current worker counts.
 */
namespace Assets.Scripts.Engine.UI.Views.AttentionData
{
	public class AttentionData
	{
		public AttentionsTypes AttentionType;
		public int NeedWorkers;
		public int CurrentWorkers;
	}
}
