/*
 * Forwards Unity's application pause callback as SignalOnApplicationPause, passing true on pause
 * and false on resume. Nothing is dispatched until injection has supplied the signal.
 */
using Facebook.Unity;
using Newtonsoft.Json;
using AllaVex.GameLogic.GameManager;
using AllaVex.StrangeIoC;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.GameLogic.GameManager
{
    public class ApplicationEventsView : View
    {
        [Inject] public SignalOnApplicationPause SignalOnApplicationPause { get; set; }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (SignalOnApplicationPause != null)
            {
                SignalOnApplicationPause.Dispatch(pauseStatus);
            }
        }
    }
}
