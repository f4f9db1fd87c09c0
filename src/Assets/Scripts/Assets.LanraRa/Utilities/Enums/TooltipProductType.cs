namespace Assets.LanraRa.Utilities.Enums
{
	/// <summary>
	/// The currency that a currency card (a price among the requirements of an upgrade) stands for; its tooltip names it.
	/// </summary>
	public enum TooltipProductType
	{
		Soft,
		Hard
	}
}
