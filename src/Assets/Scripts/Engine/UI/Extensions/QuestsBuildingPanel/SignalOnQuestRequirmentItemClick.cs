using AllaVex.GameLogic.Quests;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.QuestsBuildingPanel
{
	/// <summary>
	/// The player tapped the icon of a quest's requirement (the condition it shows) in the quests panel.
	/// </summary>
	public class SignalOnQuestRequirmentItemClick : Signal<ICondition>
	{
	}
}
