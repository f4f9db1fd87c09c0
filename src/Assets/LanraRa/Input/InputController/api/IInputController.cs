namespace Assets.LanraRa.Input.InputController
{
    using System;
    using strange.extensions.signal.impl;
    using UnityEngine;

    /// <summary>
    /// Reads the player's touches (or the mouse) each frame and reports them to the input layer checker,
    /// which turns them into taps, swipes, pinches and drags of the map and its objects.
    /// </summary>
    public interface IInputController
    {
        /// <summary>The screen position of the current touch.</summary>
        Vector3 CurrentTouchPosition { get; }

        /// <summary>A tap (a short touch without a swipe): its duration in seconds and the object under it.</summary>
        Signal<float, GameObject> OnTapSignal { get; }

        /// <summary>While a touch lasts: (when it began, whether it has swiped already, whether it is over the UI).</summary>
        void CheckForTouch(Action<DateTime, bool, bool> onTouch);

        /// <summary>When a touch begins: (its screen position, whether it is over the UI).</summary>
        void CheckForTouchDown(Action<Vector3, bool> onTouchDown);

        /// <summary>When the touch ends.</summary>
        void CheckForTouchRelease(Action onTouchRelease);

        /// <summary>While two fingers pinch: the change of the distance between them.</summary>
        void CalculatePinch(Action<float> onPinch);

        /// <summary>While a touch moves: (its screen position, its position converted for the camera, whether a swipe happened).</summary>
        void CalculateSwipe(Action<Vector3, Vector3, bool> onSwipe);

        /// <summary>The map moved under the touch (the camera flew): the touch no longer counts as a tap.</summary>
        void OnMapMovedUnderTouch();
    }
}
