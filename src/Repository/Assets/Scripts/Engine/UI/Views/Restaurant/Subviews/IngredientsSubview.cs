/*
 * Creates one ingredient container for each IngredientType value by cloning a template. It also
 * decides what happens when a burger slot is entered while ingredients are being dragged. Accepted
 * ingredients are taken from their container and reported through OnWantAddIngredient with the
 * burger's id.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.Restaurant.Items;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Subviews
{
    public class IngredientsSubview : MonoBehaviour
    {
        [SerializeField] private IngredientContainerView _ingredientContainerTemplate;
        
        public Action<int, IngredientType> OnWantAddIngredient = (burgerId, ingredientType) => { };
    
        /// <summary>
        /// Initial capacity only; the list grows if the enum has more values.
        /// </summary>
        private readonly List<IngredientContainerView> _ingredientContainers = new List<IngredientContainerView>(10);

        /// <summary>
        /// Clones go under the template's parent, each named after its type and given the config's
        /// count and cooldown; the template is then hidden so only the clones show.
        /// </summary>
        public void Init(RestaurantConfig config)
        {
            var transformParent = _ingredientContainerTemplate.transform.parent;
            foreach (IngredientType ingredientType in Enum.GetValues(typeof(IngredientType)))
            {
                var ingredientContainerView = Instantiate(_ingredientContainerTemplate, transformParent, true);
                ingredientContainerView.name = ingredientType.ToString();
                ingredientContainerView.Init(ingredientType, config.IngredientCount, config.IngredientCooldown);
                _ingredientContainers.Add(ingredientContainerView);
            }
            _ingredientContainerTemplate.gameObject.SetActive(false);
        }

        /// <summary>
        /// Any container whose draggable is active, whose ingredient the burger can take and which
        /// still holds stock is consumed: the burger's coroutines stop, the draggable hides, the
        /// slot highlights right and the addition is reported. If none qualified but some draggable
        /// was active, the slot highlights wrong; with no active draggable nothing happens.
        /// </summary>
        public void HandleOnBurgerPointerEntered(BurgerSlot burgerSlot)
        {
            var wasDragIngredient = false;
            var containsActivatedDraggable = false;
            for (var i = 0; i < _ingredientContainers.Count; i++)
            {
                var ingredientContainer = _ingredientContainers[i];
                var draggableIngredient = ingredientContainer.DraggableIngredient;
                if (draggableIngredient.IsActived && burgerSlot.BurgerItem.CanAdd(draggableIngredient.IngredientType) && ingredientContainer.IsNotEmpty)
                {
                    burgerSlot.BurgerItem.StopCoroutines();
                    wasDragIngredient = true;
                    draggableIngredient.HideAndDeactivate();
                    burgerSlot.HighlightRight();
                    ingredientContainer.RemoveIngredient();
                    OnWantAddIngredient(burgerSlot.BurgerItem.BurgerId, draggableIngredient.IngredientType);
                }

                if (!containsActivatedDraggable && draggableIngredient.IsActived)
                {
                    containsActivatedDraggable = true;
                }
            }

            if (!wasDragIngredient && containsActivatedDraggable)
            {
                burgerSlot.HighlightWrong();
            }
        }

        /// <summary>
        /// Deactivates every draggable and restores each container's ingredients for a new round.
        /// </summary>
        public void ResetView()
        {
            for (var i = 0; i < _ingredientContainers.Count; i++)
            {
                var ingredientContainer = _ingredientContainers[i];
                ingredientContainer.DraggableIngredient.Deactivate();
                ingredientContainer.ResetIngredients();
            }
        }
    }
}
