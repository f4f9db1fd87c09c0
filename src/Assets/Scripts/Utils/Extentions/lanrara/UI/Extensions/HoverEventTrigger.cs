/*
 * Turns a press-and-hold on a Selectable into signals: pressing dispatches HoverStart and
 * releasing dispatches HoverEnd. While the control is held longer than HoverStartDelay and is
 * interactable, SignalOnButtonHover fires every frame. Leaving the control while it is held pauses
 * the repeat until the pointer comes back.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.LanraRa.UtilitesEngine;

namespace Assets.lanrara.UI.Extensions {
    [RequireComponent(typeof(Selectable))]
    public class HoverEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler  {
        public float HoverStartDelay = 0.67f;
        public SignalOnButtonHover SignalOnButtonHover = new SignalOnButtonHover();
        public SignalOnButtonHoverStart SignalOnButtonHoverStart = new SignalOnButtonHoverStart();
        public SignalOnButtonHoverEnd SignalOnButtonHoverEnd = new SignalOnButtonHoverEnd();
        private bool _isHover;
        private bool _hoverButExit;
        private float _timeSinceHover;
        private Selectable _selectable;

        private void Awake() {
            _selectable = gameObject.GetComponent<Selectable>();
        }

        private void Update() {
            // The counter runs every frame, even when nothing is held, and is zeroed on press and
            // release. Leaving and re-entering does not reset it, so with a 0.67 delay a pointer
            // that returns after 1 s resumes the repeats at once.
            _timeSinceHover += TimeOptimizator.DeltaTime;
            if(!_isHover || !_selectable.interactable || _timeSinceHover <= HoverStartDelay) return;

            SignalOnButtonHover.Dispatch();
        }


        public void OnPointerDown(PointerEventData eventData) {
            _isHover = true;
            _timeSinceHover = 0f;
            SignalOnButtonHoverStart.Dispatch();
        }

        public void OnPointerUp(PointerEventData eventData) {
            _isHover = false;
            _hoverButExit = false;
            _timeSinceHover = 0f;
            
            SignalOnButtonHoverEnd.Dispatch();
        }

        public void OnPointerExit(PointerEventData eventData) {
            if(!_isHover) return;

            _hoverButExit = true;
            _isHover = false;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            if(!_hoverButExit) return;
            
            _hoverButExit = false;
            _isHover = true;
        }
    }
}
