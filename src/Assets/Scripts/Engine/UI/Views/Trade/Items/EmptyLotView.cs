/*
 * Shows a free slot whose button requests a new lot through OnCreateLotSignal. The button is
 * disabled while the card waits for the server.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class EmptyLotView : BaseLotView
    {
        [SerializeField]
        private Button _emptySlotButton;
        private readonly Signal _createNewLotSignal = new Signal();

        public Signal OnCreateLotSignal
        {
            get { return _createNewLotSignal; }
        }
        public void OnCreateButtonClick()
        {
            _createNewLotSignal.Dispatch();
        }
        
        public override void WaitForServer(bool isWait)
        {
            _emptySlotButton.interactable = !isWait;
        }
    }
}
