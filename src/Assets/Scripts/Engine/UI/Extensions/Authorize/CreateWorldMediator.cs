/*
 * Connects the create-account flow to the create-world panel. The show signal stores the incoming
 * city on the view and opens it. The view's answer is forwarded as a change-account result, and
 * then the panel is hidden.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
using Assets.LanraRa.UI.Core.Views;

namespace AllaVex.Engine.UI.Extensions.Authorize
{
    public class CreateWorldMediator : UIPanelMediator
    {
        [Inject]
        public Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api.IDebug jDebug { get; set; }

        [Inject]
        public CreateWorldView View { get; set; }

        [Inject]
        public SignalShowCreateAccountPanel jSignalShowCreateAccountPanel { get; set; }

        [Inject]
        public SignalOnUserChangeAccountPanelResult jSignalOnUserChangeAccountPanelResult { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            jSignalShowCreateAccountPanel.AddListener(
                (city) =>
                {
                    jDebug.Log($"jSignalShowCreateAccountPanel catched in CreateWorldMediator");
                    View.CityShortData = city;
                    View.Show();
                });

            // Attached with += to the view's public delegate, so every OnRegister call adds one
            // more forwarding handler.
            View.SignalOnUserAnswer += (result, city) =>
            {
                jDebug.Log($"SignalOnUserAnswer catched in CreateWorldMediator, dispatching result: {result} and city: {city}");
                jSignalOnUserChangeAccountPanelResult.Dispatch(result, city);
                // Hidden here after dispatching, because CreateWorldView.Hide does not report an
                // answer itself, unlike SelectWorldView.
                View.Hide();
            };
        }
    }
}
