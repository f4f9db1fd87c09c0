/*
 * Level-up signals carrying a LevelUpStructure. The subclasses give separate injectable signals
 * for researcher, user and harvester level-ups that share one payload type.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
	public class BaseLevelUpSignal : Signal<LevelUpStructure>
	{ }
	
	public class SignalResearcherLevelUp : BaseLevelUpSignal
	{ }

	public class UserLevelUpSignal : BaseLevelUpSignal
	{ }
	
	public class SignalOnHarvesterLevelUp : BaseLevelUpSignal
	{ }
}
