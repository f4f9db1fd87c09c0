/*
 * Offers an extra trade slot. UpdateItem writes the slot price, OnCreateButtonClick dispatches
 * AddNewSlotSignal, and both slot buttons are disabled together while the card waits for the
 * server.
 */
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class NewSlotView : BaseLotView
    {
        [SerializeField]
        private TextMeshProUGUI _newSlotPrice;

        [SerializeField]
        private Button _newSlotButton;
        
        [SerializeField]
        private Button _newSlotButtonSmall;

        private readonly Signal _addNewSlotSignal = new Signal();

        public Signal AddNewSlotSignal
        {
            get { return _addNewSlotSignal; }
        }

        public void UpdateItem(int slotPrice)
        {
            // TradeItemCard passes its newLotPrice here, so a price of 50 shows as "50".
            _newSlotPrice.text = slotPrice.ToString();
        }
        public void OnCreateButtonClick()
        {
            _addNewSlotSignal.Dispatch();
        }

        public override void WaitForServer(bool isWait)
        {
            // The regular and small buttons share one interactable state, so neither can be
            // clicked during a wait.
            var isInteractable = !isWait;

            _newSlotButton.interactable = isInteractable;
            _newSlotButtonSmall.interactable = isInteractable;
        }
    }
}
