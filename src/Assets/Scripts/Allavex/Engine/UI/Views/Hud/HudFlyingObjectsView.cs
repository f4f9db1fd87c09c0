using System;
using System.Collections.Generic;
using AllaVex.Engine.UI.UIAnimations;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    /// <summary>
    /// The flights over the UI (<see cref="StartUIObjectAnimationSignal"/>): an object (the sprite, or the destination's own
    /// icon when null, with the amount as text) flies from the world position to the HUD counter of the destination; when
    /// it lands, <see cref="StopUIObjectAnimationSignal"/> tells the counters (<see cref="HudCountersAnimationView"/>) and
    /// the panels that wait for it.
    /// </summary>
    public class HudFlyingObjectsView : View
    {
        /// <summary>The flying object: its picture (an Image), its amount (a text under it), its flight.</summary>
        [SerializeField]
        private CanvasObjectFlyEffect _flyingObjectPrefab;

        /// <summary>The HUD's counters the objects fly to; an object of another destination lands where it starts.</summary>
        [SerializeField]
        private List<FlyDestination> _destinations;

        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

        [Inject]
        public StopUIObjectAnimationSignal jStopUIObjectAnimationSignal { get; set; }

        protected override void Awake()
        {
            base.Awake();

            jStartUIObjectAnimationSignal.AddListener(OnStartUIObjectAnimationSignal);
        }

        private void OnStartUIObjectAnimationSignal(Vector3 worldPosition, FlyDestinationType destinationType, Sprite sprite, string amount)
        {
            var destination = _destinations.Find(d => d.FlyDestinationType == destinationType);
            var flight = Instantiate(_flyingObjectPrefab, transform);
            flight.GetComponent<Image>().sprite = sprite != null ? sprite : destination != null ? destination.Icon : null;
            flight.GetComponentInChildren<TextMeshProUGUI>().text = amount;
            flight.StartPosition = Camera.main.WorldToScreenPoint(worldPosition);
            flight.EndPosition = destination != null ? (Vector2)destination.Counter.position : flight.StartPosition;
            flight.EffectStopped.AddOnce(effect =>
            {
                Destroy(flight.gameObject);
                jStopUIObjectAnimationSignal.Dispatch(destinationType);
            });
            flight.Play();
        }

        [Serializable]
        public class FlyDestination
        {
            public FlyDestinationType FlyDestinationType;

            /// <summary>The counter on the HUD, where the object lands.</summary>
            public Transform Counter;

            /// <summary>The counter's icon, which flies when the flight brings no sprite.</summary>
            public Sprite Icon;
        }
    }
}
