using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.QuestPanel
{
    /// <summary>Asks to open the panel of the quests (the HUD's quests button).</summary>
    public class SignalShowQuestPanel : Signal
    {
    }
}
