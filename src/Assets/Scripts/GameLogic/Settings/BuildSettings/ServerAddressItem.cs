/*
 * One inspector-editable server entry: its type, main URL and log URL.
 */
using UnityEngine;

namespace AllaVex.Engine.Settings.BuildSettings
{
	[System.Serializable]
	public class ServerAddressItem
	{
		public ServerAddressEnum ServerType;
		public string URL;
		public string LogsUrl;
	}
}
