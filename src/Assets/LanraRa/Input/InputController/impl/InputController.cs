namespace Assets.LanraRa.Input.InputController
{
    using System;
    using strange.extensions.signal.impl;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityInput = UnityEngine.Input;

    /// <summary>
    /// Reads the pointer (the mouse, as in the editor; the first touch on a device) each frame for the input layer
    /// checker: touch down, the touch going on, its release, swipes (the move since the last frame) and pinches
    /// (the mouse wheel). A touch released without a swipe is a tap (OnTapSignal: its duration in milliseconds, the object
    /// under it).
    /// </summary>
    public class InputController : IInputController
    {
        /// <summary>Screen pixels a touch may move and still count as a tap.</summary>
        private const float SwipeThreshold = 10f;

        private readonly Signal<float, GameObject> _onTapSignal = new Signal<float, GameObject>();

        private bool _isTouching;
        private bool _swipeHappened;
        private bool _isOverUi;
        private DateTime _touchStartTime = DateTime.MaxValue;
        private Vector3 _touchStartPosition;
        private Vector3 _lastPosition;
        private Action _onTouchRelease;

        public Vector3 CurrentTouchPosition { get; private set; }

        public Signal<float, GameObject> OnTapSignal
        {
            get { return _onTapSignal; }
        }

        public void CheckForTouch(Action<DateTime, bool, bool> onTouch)
        {
            if (_isTouching && UnityInput.GetMouseButton(0))
            {
                onTouch(_touchStartTime, _swipeHappened, _isOverUi);
            }
        }

        public void CheckForTouchDown(Action<Vector3, bool> onTouchDown)
        {
            if (!UnityInput.GetMouseButtonDown(0))
            {
                return;
            }

            _isTouching = true;
            _swipeHappened = false;
            _touchStartTime = DateTime.Now;
            _touchStartPosition = _lastPosition = CurrentTouchPosition = UnityInput.mousePosition;
            _isOverUi = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
            onTouchDown(CurrentTouchPosition, _isOverUi);
        }

        public void CheckForTouchRelease(Action onTouchRelease)
        {
            _onTouchRelease = onTouchRelease;
            if (!_isTouching || !UnityInput.GetMouseButtonUp(0))
            {
                return;
            }

            _isTouching = false;

            // the tap first: the release clears what the touch began on
            if (!_swipeHappened && !_isOverUi)
            {
                var duration = (float)(DateTime.Now - _touchStartTime).TotalMilliseconds;
                _onTapSignal.Dispatch(duration, ObjectUnder(CurrentTouchPosition));
            }

            onTouchRelease();
            _touchStartTime = DateTime.MaxValue;
        }

        public void CalculatePinch(Action<float> onPinch)
        {
            var wheel = UnityInput.mouseScrollDelta.y;
            if (Math.Abs(wheel) > float.Epsilon)
            {
                onPinch(wheel);
                // the wheel is a pinch without a touch: it ends at once, as two fingers lifted end theirs
                if (!_isTouching && _onTouchRelease != null)
                {
                    _onTouchRelease();
                }
            }
        }

        public void CalculateSwipe(Action<Vector3, Vector3, bool> onSwipe)
        {
            if (!_isTouching || !UnityInput.GetMouseButton(0))
            {
                return;
            }

            CurrentTouchPosition = UnityInput.mousePosition;
            if (!_swipeHappened && (CurrentTouchPosition - _touchStartPosition).magnitude < SwipeThreshold)
            {
                return;
            }

            _swipeHappened = true;
            // the camera's move that keeps the ground under the finger, in the camera's sizes (its sensitivity follows its zoom)
            var camera = Camera.main;
            var move = (GroundUnder(camera, _lastPosition) - GroundUnder(camera, CurrentTouchPosition)) / camera.orthographicSize;
            _lastPosition = CurrentTouchPosition;
            onSwipe(CurrentTouchPosition, move, true);
        }

        public void OnMapMovedUnderTouch()
        {
            _swipeHappened = true;
        }

        /// <summary>The point of the ground (the maps' plane, height 0) that the camera sees at a screen position.</summary>
        private static Vector3 GroundUnder(Camera camera, Vector3 screenPosition)
        {
            var ray = camera.ScreenPointToRay(screenPosition);
            return ray.GetPoint(-ray.origin.y / ray.direction.y);
        }

        private static GameObject ObjectUnder(Vector3 screenPosition)
        {
            var camera = Camera.main;
            if (camera == null)
            {
                return null;
            }

            RaycastHit hit;
            return Physics.Raycast(camera.ScreenPointToRay(screenPosition), out hit) ? hit.collider.gameObject : null;
        }
    }
}
