/*
 * Shows a boost cost as text and passes skip-button clicks on to other code through a Strange
 * signal.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.Agricultural
{
    public class SkipPlantingItemView : MonoBehaviour
    {
        public Signal OnBoostButtonClickSignal = new Signal();
        public Button SkipButton;
        public Text CostText;

        public void SetProduct(int boostCost)
        {
            // The integer is shown as a plain number, with no unit or symbol added.
            CostText.text = boostCost.ToString();
        }

        /// <summary>
        /// This method takes no arguments, so dispatching reaches the signal's listeners without
        /// data.
        /// </summary>
        public void OnBoostButtonClick()
        {
            OnBoostButtonClickSignal.Dispatch();
        }
    }
}
