/*
 * Serializable pair of a name and an integer value, used as one award action parameter.
 */
using System;

namespace Assets.Scripts.GameLogic.DailyBonus.Api
{
    [Serializable]
    public struct DefaultActionParam
    {
        public string AttributeName { get; set; }
        public int AttributeValue { get; set; }
    }
}
