/*
 * On start, outside friend mode, a factory view re-announces every finished production slot
 * through the product-ready signal with the factory's map id. It shows the work-in-progress effect
 * when the factory is producing and has nothing to collect. Models that are not factories are
 * skipped by the as-cast.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
	public class FactoryMapObjectView : NeedPowerMapObjectView
	{
		[Inject]
		public virtual ProductReadySignal jProductReadySignal { get; set; }

		protected override void Start()
		{
			base.Start();
			if (jGameManager.IsFriendMode)
			{
				return;
			}
			IFactoryObject factory = MapObjectModel as IFactoryObject;
			if (factory != null)
			{
				foreach (IProduceSlot produceSlot in factory.CurrentProduceSlots)
				{
					if (produceSlot.IsFinishedProduce)
					{
						jProductReadySignal.Dispatch(produceSlot, factory.MapID);
					}
				}
				if (factory.IsProduced() && !factory.HasProductsToCollect)
				{
					VFXComponent.ShowWorkInProgressEffect();
				}
			}
		}
	}
}
