/*
 * Drives FriendVisitView from preloader signals. When the preloader hides, the view is shown if
 * the game manager holds friend city info and hidden otherwise, and any preloader show hides it.
 */
using Assets.LanraRa.UI.Core.Views;

using Assets.Scripts.Engine.UI.Views.FriendVisit;

using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;


namespace Assets.Scripts.Engine.UI.Views.FriendVisit
{
    public class FriendVisitViewMediator : UIPanelMediator
    {
        //************************* PUBLIC FIELDS

        [Inject]
        public FriendVisitView jView { get; set; }

        [Inject]
        public HidePreloaderSignal HidePreloaderSignal { get; set; }

        [Inject]
        public ShowPreloaderSignal ShowPreloaderSignal { get; set; }

        [Inject]
        public IGameManager GameManager { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            // The view appears only while FriendCityInfo is set, and each Show also reloads the
            // friend list.
            HidePreloaderSignal.AddListener(() =>
            {
                if (GameManager.FriendCityInfo != null)
                {
                    jView.Show();
                }
                else
                {
                    jView.Hide();
                }
            });

            // Both signal arguments are ignored; hiding is unconditional.
            ShowPreloaderSignal.AddListener((f, g) => { jView.Hide(); });
        }
    }
}
