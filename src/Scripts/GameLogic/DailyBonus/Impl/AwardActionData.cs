/*
 * Pairs an award action type with its list of name and value parameters.
 */
using System.Collections.Generic;
using Assets.Scripts.GameLogic.DailyBonus.Api;
using AllaVex.GameLogic.Quests;

namespace Assets.Scripts.GameLogic.DailyBonus.Impl
{
    public class AwardActionData
    {
        public AwardActionTypes ActionType { get; set; }
        public List<DefaultActionParam> ActionParams { get; set; }
    }
}
