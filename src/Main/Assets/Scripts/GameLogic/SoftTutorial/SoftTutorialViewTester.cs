/*
 * While _isActive is ticked in the inspector, each Space key press dispatches
 * SignalLaunchSoftTutorial with the chosen tutorial type and false. This lets any soft tutorial be
 * started on demand.
 */
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Scripts.GameLogic.SoftTutorial
{
    public class SoftTutorialViewTester : View
    {
        [SerializeField] SoftTutorialType _currentTutorialType;
        [SerializeField] bool _isActive;

        [Inject] public SignalLaunchSoftTutorial jSignalLaunchSoftTutorial { get; set; }

        public void Update()
        {
            if (!_isActive)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                jSignalLaunchSoftTutorial.Dispatch(_currentTutorialType, false);
            }
        }
    }
}
