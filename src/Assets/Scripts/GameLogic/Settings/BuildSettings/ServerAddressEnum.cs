namespace AllaVex.Engine.Settings.BuildSettings
{
	/// <summary>
	/// The game servers a build can talk to; BuildSettingsObject.CurrentServer picks the ServerAddressItem of that type
	/// from its ServersList. Stored as a number in the build settings asset.
	/// </summary>
	public enum ServerAddressEnum
	{
		Local = 0,
		Development = 1,
		Production = 2
	}
}
