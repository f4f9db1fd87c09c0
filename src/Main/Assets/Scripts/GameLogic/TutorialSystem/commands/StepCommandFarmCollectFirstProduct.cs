/*
 * Tutorial step command bound to Farm_CollectFirstProduct; all execution and completion come from
 * StepCommandBase.
 */
using Assets.Scripts.GameLogic.TutorialSystem.api;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class StepCommandFarmCollectFirstProduct : StepCommandBase
    {
        public override StepType StepType
        {
            get { return StepType.Farm_CollectFirstProduct; }
        }
    }
}
