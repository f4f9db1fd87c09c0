/*
 * Groups the tutorial hand pointer's objects: three transforms, the hand, its animation and the
 * hand image. ShowPointer maps a PointerMode to visibility. Invisible hides, Tap snaps the start
 * and target transforms onto the base before showing, and Drag shows without moving anything.
 * Hiding also resets the hand image colour. IsActive reports the hand's effective activity in the
 * hierarchy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    [Serializable]
    public class PointerSet
    {
#region Fields

        [SerializeField]
        private Transform _transformBase;
        [SerializeField]
        private Transform _transformStart;
        [SerializeField]
        private Transform _transformTarget;
        [SerializeField]
        private GameObject _hand;
        [SerializeField]
        private GameObject _animation;
        [SerializeField]
        private Image _imageHand;

#endregion

        /// <summary>
        /// Opaque white with every component at 1, restored on the hand image each time it is
        /// hidden.
        /// </summary>
        private Color ColorWhite0 = new Color(1f, 1f, 1f, 1f);

#region Methods
        
        public void HideAndResetPositions()
        {
            Hide();
            ResetPositions();
        }

        public void Hide()
        {
            _imageHand.color = ColorWhite0;
            _hand.SetActive(false);
            _animation.SetActive(false);
        }

        public void Show()
        {
            _hand.SetActive(true);
            _animation.SetActive(true);
        }

        public bool IsActive()
        {
            // This is false while any parent is inactive, even if the hand itself is active.
            return _hand.activeInHierarchy;
        }

        public void ShowPointer(PointerMode pointerMode)
        {
            switch (pointerMode)
            {
                case PointerMode.Invisible:
                    Hide();
                    break;
                case PointerMode.Tap:
                    ResetPositions();
                    Show();
                    break;
                // Drag leaves the transforms where they are, so a start-to-target offset placed
                // elsewhere survives.
                case PointerMode.Drag:
                    Show();
                    break;
                // Any other value changes nothing.
                default:
                    break;
            }
        }

        private void ResetPositions()
        {
            Transform target = _transformStart;
            // The chained assignment moves both the start and target transforms onto the base
            // position; target is just a local alias of _transformStart.
            target.position = _transformTarget.position = _transformBase.position;
        }
#endregion
    }
}
