/*
 * Feeds a fertilizer product into a draggable crop item and switches that item and its background
 * button on or off together, so both always show the same availability.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace AllaVex.Engine.UI.Extensions.Agricultural
{
    public class FertilizeItemView : MonoBehaviour
    {
        public DraggableCropItem FertilizeItem;
        public Button BackgroundButton;

        public void SetProduct(Canvas canvas, IProducingItemData producingItemData)
        {
            // The two flags passed here are fixed, so every fertilizer item gets the same setup
            // whatever product it shows.
            FertilizeItem.SetProduct(producingItemData, true, false);
        }

        public void SetEnabled(bool isEnabled)
        {
            BackgroundButton.interactable = isEnabled;
            FertilizeItem.IsAvailable = isEnabled;
        }
    }
}
