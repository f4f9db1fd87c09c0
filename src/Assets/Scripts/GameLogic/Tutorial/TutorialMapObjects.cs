/*
 * Facade over the two tutorial markers, a build place and a road place. Show calls go to one
 * marker each, while Hide hides both. The properties expose the markers' game objects to code that
 * needs to target them.
 */
using Assets.LanraRa.Utilities;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialMapObjects : MonoBehaviour
    {
        [SerializeField]
        private TutorialBuildPlace _tutorialBuildPlace;
        [SerializeField]
        private TutorialRoadPlace _tutorialRoadPlace;

        public GameObject GameObjectRoadStart
        {
            get
            {
                return _tutorialRoadPlace.GameObjectStart;
            }
        }

        public GameObject GameObjectRoadEnd
        {
            get
            {
                return _tutorialRoadPlace.GameObjectEnd;
            }
        }

        public GameObject GameObjectBuildPlace
        {
            get
            {
                return _tutorialBuildPlace.GameObject;
            }
        }

        /// <summary>
        /// Only this marker is shown; the road marker keeps its current visibility.
        /// </summary>
        public void ShowBuildPlace(Vector3 worldPosition, Vector3 depthWorldPosition, Vector2F dimensions)
        {
            _tutorialBuildPlace.Show(worldPosition, depthWorldPosition, dimensions);
        }

        public void ShowRoadPlace(Vector3 startWorldPosition, Vector3 endWorldPosition)
        {
            _tutorialRoadPlace.Show(startWorldPosition, endWorldPosition);
        }

        public void Hide()
        {
            _tutorialBuildPlace.Hide();
            _tutorialRoadPlace.Hide();
        }
    }
}
