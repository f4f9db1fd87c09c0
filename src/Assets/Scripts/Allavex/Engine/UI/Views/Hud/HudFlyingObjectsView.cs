using System;
using System.Collections.Generic;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Assets.LanraRa.Utilities;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    /// <summary>
    /// The flights over the UI (<see cref="StartUIObjectAnimationSignal"/>, <see cref="StartUIObjectOverlayAnimationSignal"/>):
    /// an object (the sprite, with the amount as text) flies from the world position
    /// to the HUD counter of the destination; when it lands, <see cref="StopUIObjectAnimationSignal"/> tells the counters
    /// (<see cref="HudCountersAnimationView"/>) and the panels that wait for it. The flights that the warehouse counter waits
    /// for land it as well: one to a UI element of the caller's (<see cref="StartUIObjectOverlayFreeDestinationAnimationSignal"/>),
    /// and the spent products (<see cref="StartSpendedProductsAnimationSignal"/>), which fly from the counter to where they went.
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
        public StartUIObjectOverlayAnimationSignal jStartUIObjectOverlayAnimationSignal { get; set; }

        [Inject]
        public StartUIObjectOverlayFreeDestinationAnimationSignal jStartUIObjectOverlayFreeDestinationAnimationSignal { get; set; }

        [Inject]
        public StartSpendedProductsAnimationSignal jStartSpendedProductsAnimationSignal { get; set; }

        [Inject]
        public StopUIObjectAnimationSignal jStopUIObjectAnimationSignal { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        protected override void Awake()
        {
            base.Awake();

            jStartUIObjectAnimationSignal.AddListener(OnStartUIObjectAnimationSignal);
            jStartUIObjectOverlayAnimationSignal.AddListener(OnStartUIObjectAnimationSignal);
            jStartUIObjectOverlayFreeDestinationAnimationSignal.AddListener(OnStartFreeDestinationAnimationSignal);
            jStartSpendedProductsAnimationSignal.AddListener(OnStartSpendedProductsAnimationSignal);
        }

        private void OnStartUIObjectAnimationSignal(Vector3 worldPosition, FlyDestinationType destinationType, Sprite sprite, string amount)
        {
            var destination = _destinations.Find(d => d.FlyDestinationType == destinationType);
            Vector2 start = Camera.main.WorldToScreenPoint(worldPosition);
            Fly(start, destination != null ? (Vector2)destination.Counter.position : start, sprite, amount, destinationType);
        }

        /// <summary>The object flies to the caller's UI element; the warehouse counter waits for it.</summary>
        private void OnStartFreeDestinationAnimationSignal(Vector3 worldPosition, RectTransform target, Sprite sprite, string amount)
        {
            Fly(Camera.main.WorldToScreenPoint(worldPosition), target.position, sprite, amount, FlyDestinationType.Warehouse);
        }

        /// <summary>Each spent product flies from the warehouse counter to the screen position where it was spent.</summary>
        private void OnStartSpendedProductsAnimationSignal(Vector3 screenPosition, Dictionary<Id<Product>, int> products)
        {
            var warehouse = _destinations.Find(d => d.FlyDestinationType == FlyDestinationType.Warehouse);
            foreach (var product in products)
            {
                Fly(warehouse.Counter.position, screenPosition, jProductTextureContainer.GetProductSprite(product.Key), product.Value.ToString(), FlyDestinationType.Warehouse);
            }
        }

        /// <summary>A flight from a screen position to another; when it lands, the counter of <paramref name="landed"/> is told.</summary>
        private void Fly(Vector2 from, Vector2 to, Sprite sprite, string amount, FlyDestinationType landed)
        {
            var flight = Instantiate(_flyingObjectPrefab, transform);
            flight.GetComponent<Image>().sprite = sprite;
            flight.GetComponentInChildren<TextMeshProUGUI>().text = amount;
            flight.StartPosition = from;
            flight.EndPosition = to;
            flight.EffectStopped.AddOnce(effect =>
            {
                Destroy(flight.gameObject);
                jStopUIObjectAnimationSignal.Dispatch(landed);
            });
            flight.Play();
        }

        [Serializable]
        public class FlyDestination
        {
            public FlyDestinationType FlyDestinationType;

            /// <summary>The counter on the HUD, where the object lands.</summary>
            public Transform Counter;
        }
    }
}
