/*
 * Strange signal with no payload; dispatching it calls its listeners with no arguments.
 */
using strange.extensions.signal.impl;
using AllaVex.GameLogic.Quests;

namespace Assets.Scripts.Engine.UI.Views.DailyBonus
{
    public class SignalShowDailyBonusView : Signal
    {
    }
}
