/*
 * Holds one plant's settings as plain settable properties with no logic or checks, so zero or
 * negative values are stored exactly as given.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields
{
	public class GrowingPlantData : IGrowingPlantData
	{
		public GrowingPlantData()
		{
		}

		public Id<Product> PlantId
		{
			get;
			set;
		}

		public int IncomingAmount
		{
			get;
			set;
		}

		public int OutcomingAmount
		{
			get;
			set;
		}

		public int GrowingTime
		{
			get;
			set;
		}

		public PlantType PlantType
		{
			get;
			set;
		}

		public int LevelOpend
		{
			get;
			set;
		}

		public int Quantity
		{
			get;
			set;
		}
	}
}
