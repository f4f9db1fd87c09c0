using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    /// <summary>
    /// The achievement cup shown over the museum building while an earned achievement's award waits
    /// (IMuseumBuilding.CupOverBuilding); removed when no earned achievement is left.
    /// </summary>
    public class AchievementItem : MonoBehaviour
    {
        public void RemoveCupOverBuilding()
        {
            Destroy(gameObject);
        }
    }
}
