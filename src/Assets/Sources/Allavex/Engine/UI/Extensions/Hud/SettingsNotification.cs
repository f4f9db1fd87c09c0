/*
 * Shows a support-notification count on the settings badge and clears it when the settings panel
 * opens. Each message from the support wrapper is parsed as an integer and written to the badge.
 */
using System;
using AllaVex.Engine.UI.Views.SettingsPanel;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.Engine.UI.Views.Hud;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.Engine.UI.Extensions.Hud
{
    public class SettingsNotification : View
    {
        [SerializeField]
        private HudNotificationButton _settingsNotification;

        [Inject]
        public IDebug Debug { get; set; }

        [Inject]
        public IPlayerSupportWrapper Helpshift { get; set; }

        [Inject]
        public SignalShowSettingsPanel SignalShowSettingsPanel { get; set; }

        protected override void Start()
        {
            base.Start();

            Helpshift.NotificationReceived += OnHelpshiftNotificationReceived;
            SignalShowSettingsPanel.AddListener(OnSettingsPanelOpened);
        }

        private void OnSettingsPanelOpened()
        {
            // Opening settings sets the badge to 0, which hides it.
            _settingsNotification.Value = 0;
        }

        private void OnHelpshiftNotificationReceived(string message)
        {
            try
            {
                // A message such as "3" shows 3, while a zero or negative number hides the badge.
                _settingsNotification.Value = int.Parse(message);
            }
            catch (FormatException e)
            {
                // A non-numeric message is only logged through the injected IDebug, and the badge
                // keeps its previous value.
                Debug.Log("Input string is not a sequence of digits : " + e, false);
            }
        }
    }
}
