/*
 * Concrete step commands, each binding StepCommandBase to one StepType. All behaviour (skipping
 * passed steps, retaining, dispatching step-started and advancing on completion) comes from the
 * base. A command does nothing if the profile step is already past its value. HardTutorial's
 * placement and panel checks apply only to the steps noted below; during the other steps those
 * checks approve everything, and any guidance comes from the step's view.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
	/// <summary>
	/// During this step HardTutorial approves building only at TutorialConst.ParkPos.
	/// </summary>
	public class StepCommandBuildHappinesBuilding : StepCommandBase
	{
		public override StepType StepType { get { return StepType.BuildHappinesBuilding; } } 
	}

	/// <summary>
	/// During this step building is approved only at TutorialConst.MetalBarsFactoryPos.
	/// </summary>
	public class StepCommandBuildMetalBarsFactory : StepCommandBase
	{
		public override StepType StepType { get { return StepType.BuildMetalBarsFactory;} }
	}
	
	/// <summary>
	/// During this step building is approved only at TutorialConst.ResidentalPos.
	/// </summary>
	public class StepCommandBuildResidental : StepCommandBase
	{
		public override StepType StepType { get { return StepType.BuildResidental; } }
	}
	
	/// <summary>
	/// During this step road placement is approved only for positions in
	/// TutorialConst.RoadToCityHall.
	/// </summary>
	public class StepCommandBuildRoadForCityHall : StepCommandBase
	{
		public override StepType StepType { get { return StepType.BuildRoadForCityHall;} }
	}
	
	/// <summary>
	/// During this step building is approved only at TutorialConst.Residental2Pos.
	/// </summary>
	public class StepCommandBuildSecondResidental : StepCommandBase
	{
		public override StepType StepType { get { return StepType.BuildSecondResidental; } }
	}
	
	/// <summary>
	/// During this step building is approved only at TutorialConst.Residental3Pos.
	/// </summary>
	public class StepCommandBuildThirdResidental : StepCommandBase
	{
		public override StepType StepType { get { return StepType.BuildThirdResidental; } }
	}

	/// <summary>
	/// No HardTutorial placement or panel restriction applies during this step.
	/// </summary>
	public class StepCommandChangeHappinessBuildingAoe : StepCommandBase
	{
		public override StepType StepType { get { return StepType.ChangeHappinessBuildingAoe; } }
	}
	
	public class StepCommandChangeSolarPanelAoe : StepCommandBase
	{
		public override StepType StepType { get { return StepType.ChangeSolarPanelAoe; } }
	}
	
	/// <summary>
	/// No HardTutorial placement or panel restriction applies; progress advances once the view
	/// reports completion.
	/// </summary>
	public class StepCommandCollectIron : StepCommandBase
	{
		public override StepType StepType { get { return StepType.CollectIron; } } 
	}
	
	public class StepCommandCollectMetalbar : StepCommandBase
	{
		public override StepType StepType { get { return StepType.CollectMetalbar; } }
	}
	
	public class StepCommandCollectRewardsForFirstGoal : StepCommandBase
	{
		public override StepType StepType { get { return StepType.CollectRewardsForFirstGoal; } }
	}
	
	public class StepCommandCollectTaxes : StepCommandBase
	{
		public override StepType StepType { get { return StepType.CollectTaxes; } }
	}

	public class StepCommandCollectTwoIron : StepCommandBase
	{
		public override StepType StepType { get { return StepType.CollectTwoIron; } }
	}
	
	/// <summary>
	/// Completes like any other step: once its view calls back, the stored step moves to the next
	/// enum value.
	/// </summary>
	public class StepCommandCongrats : StepCommandBase
	{
		public override StepType StepType { get { return StepType.Congrats; } }
	}
	
	public class StepCommandCongratsTwo : StepCommandBase
	{
		public override StepType StepType { get { return StepType.CongratsTwo; } }
	}
	
	/// <summary>
	/// No HardTutorial placement check applies during this step, unlike BuildHappinesBuilding.
	/// </summary>
	public class StepCommandFastFinishBuildHappinesBuilding : StepCommandBase
	{
		public override StepType StepType { get { return StepType.FastFinishBuildHappinesBuilding; } }
	}

	public class StepCommandFastFinishBuildMetalBarsFactory : StepCommandBase
	{
		public override StepType StepType { get { return StepType.FastFinishBuildMetalBarsFactory; } }
	}

	public class StepCommandFastFinishBuildResidental : StepCommandBase
	{
		public override StepType StepType { get { return StepType.FastFinishBuildResidental; } }
	}

	public class StepCommandFastFinishBuildSecondResidental : StepCommandBase
	{
		public override StepType StepType { get { return StepType.FastFinishBuildSecondResidental; } }
	}
	
	public class StepCommandFastFinishBuildThirdResidental : StepCommandBase
	{
		public override StepType StepType { get { return StepType.FastFinishBuildThirdResidental; } }
	}
	
	/// <summary>
	/// During this step building is approved only at TutorialConst.WarehousePos, and tapping a
	/// warehouse opens no panel.
	/// </summary>
	public class StepCommandMoveWarehouseToRoad : StepCommandBase
	{
		public override StepType StepType { get { return StepType.MoveWarehouseToRoad; } }
	}
	
	public class StepCommandProduceIron : StepCommandBase
	{
		public override StepType StepType { get { return StepType.ProduceIron; } }
	}
	
	public class StepCommandProduceTwoIron : StepCommandBase
	{
		public override StepType StepType { get { return StepType.ProduceTwoIron; } }
	}
	
	public class StepCommandStartProduceMetalBar : StepCommandBase
	{
		public override StepType StepType { get { return StepType.StartProduceMetalBar; } }
	}
	
	/// <summary>
	/// No HardTutorial placement or panel restriction applies during this step.
	/// </summary>
	public class StepCommandUnlockHeavySector : StepCommandBase
	{
		public override StepType StepType { get { return StepType.UnlockHeavySector; } }
	}
	
	public class StepCommandUnlockSecondSlotInMine : StepCommandBase
	{
		public override StepType StepType { get { return StepType.UnlockSecondSlotInMine; } }
	}
	
	public class StepCommandUpgradeResidentalWithProducts : StepCommandBase
	{
		public override StepType StepType { get { return StepType.UpgradeResidentalWithProducts; } }
	}

	public class StepCommandUpgradeSecondResidentalWithProducts : StepCommandBase
	{
		public override StepType StepType { get { return StepType.UpgradeSecondResidentalWithProducts; } }
	}
	
	public class StepCommandUpgradeThirdResidental : StepCommandBase
	{
		public override StepType StepType { get { return StepType.UpgradeThirdResidental; } }
	}
	
	/// <summary>
	/// Completing this step increments the stored step by one, as every step does; whether that
	/// reaches TutorialFinished depends on the StepType enum's values.
	/// </summary>
	public class StepCommandUpgradeThirdResidentalToFirstLevel : StepCommandBase
	{
		public override StepType StepType { get { return StepType.UpgradeThirdResidentalToFirstLevel; } }
	}
}
