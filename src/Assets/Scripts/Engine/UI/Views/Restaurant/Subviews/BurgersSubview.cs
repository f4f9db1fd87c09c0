/*
 * Manages the burger slots of the game screen. It reports pointer entry only for slots whose
 * burger item is inited and not yet ready, refreshes one burger's readiness view by id, and maps a
 * slot's position into world space with the main camera.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.Restaurant.Items;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    public class BurgersSubview : SubviewWithBurgersConatiner
    {
        public Action<BurgerSlot> OnBurgerPointerEntered = (burgerItem) => { };

        [SerializeField] private List<BurgerSlot> _burgerSlots;

        public void OnPointerEntered(BurgerSlot burgerSlot)
        {
            if (burgerSlot.BurgerItem.IsInited && !burgerSlot.BurgerItem.IsBurgerReady)
            {
                OnBurgerPointerEntered(burgerSlot);
            }
        }
        
        public void UpdateReadinessViewFor(int burgerId)
        {
            // burgerId must match an item in _burgerItems, because List.Find returns null when
            // nothing matches.
            _burgerItems.Find(bi => bi.BurgerId == burgerId).UpdateReadinessView();
        }

        public Vector3 GetWorldPositionFor(int burgerId)
        {
            // Treats the slot transform's position as a screen point and converts it through
            // Camera.main.
            return Camera.main.ScreenToWorldPoint(_burgerSlots.Find(b => b.BurgerItem.BurgerId == burgerId).Transform.position);
        }
    }
}
