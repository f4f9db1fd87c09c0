using System;
using AllaVex.Engine.UI.Components;
using UnityEngine;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
	/// <summary>
	/// The rewards part of the building properties tooltip: the experience for building it, the population a dwelling
	/// house brings, the mark of a power plant (energy), the business sector a headquarter opens (heavy industry, farm).
	/// </summary>
	[Serializable]
	public class RewardsContainer
	{
		public TextGameObject Exp;
		public TextGameObject Population;
		public GameObject Energy;
		public GameObject HeavySector;
		public GameObject FarmSector;
	}
}
