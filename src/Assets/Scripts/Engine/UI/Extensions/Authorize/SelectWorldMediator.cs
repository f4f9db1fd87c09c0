/*
 * Connects the change-account flow to the world-selection panel. The show signal stores the
 * incoming city on the view and opens it. The view's answer is forwarded as a change-account
 * result.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
using Assets.LanraRa.UI.Core.Views;
namespace AllaVex.Engine.UI.Extensions.Authorize
{
    public class SelectWorldMediator : UIPanelMediator
    {
        [Inject]
        public Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api.IDebug jDebug { get; set; }

        [Inject]
        public SelectWorldView View { get; set; }

        [Inject]
        public SignalShowChangeAccountPanel jSignalShowChangeAccountPanel { get; set; }

        [Inject]
        public SignalOnUserChangeAccountPanelResult jSignalOnUserChangeAccountPanelResult { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            jSignalShowChangeAccountPanel.AddListener(
                (city) =>
                {
                    jDebug.Log($"jSignalShowChangeAccountPanel catched in SelectWorldMediator");
                    View.CityShortData = city;
                    View.Show();
                });

            // The panel is not hidden here. SelectWorldView.Hide itself invokes
            // SignalOnUserAnswer, so calling View.Hide from this handler would re-enter it without
            // end.
            View.SignalOnUserAnswer += (result, city) =>
            {
                jDebug.Log($"SignalOnUserAnswer catched in SelectWorldMediator, dispatching result: {result} and city: {city}");
                jSignalOnUserChangeAccountPanelResult.Dispatch(result, city);
            };
        }
    }
}
