/*
 * Exposes a UI Text field named Description on a GameObjectPullable base.
 */
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.QuestPanel
{
    public class QuestConditionDescription : GameObjectPullable
    {
        public Text Description;
    }
}
