/*
 * Implements ISlotPack as a settable list of IProduceSlot, which is null until assigned.
 */
using System.Collections.Generic;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories
{
	public class SlotPack : ISlotPack
	{

		public List<IProduceSlot> slots { get; set; }
	}
}
