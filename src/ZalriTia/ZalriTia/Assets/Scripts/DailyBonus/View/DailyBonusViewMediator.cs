/*
 * Shows the daily bonus panel when the preloader hides, but only if today's bonus is uncollected,
 * the hard tutorial is finished and the game is not in friend mode. It hides the panel again
 * whenever the preloader is shown.
 */
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;

namespace Assets.Scripts.Engine.UI.Views.DailyBonus
{
    public class DailyBonusViewMediator : UIPanelMediator
    {
        #region Injects

        [Inject]
        public DailyBonusView View { get; set; }

        [Inject]
        public ShowPreloaderSignal ShowPreloaderSignal { get; set; }

        [Inject]
        public HidePreloaderSignal HidePreloaderSignal { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public ISoftTutorial jSoftTutorial { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        #endregion

        #region BaseView


        /// <summary>
        /// We bind what must be done when the view will registered.
        /// Events must be binded here!
        /// </summary>

        public override void OnRegister()
        {
            base.OnRegister();
            // The conditions are checked at the moment the preloader hides, so the panel opens
            // after loading and not during it.
            HidePreloaderSignal.AddListener(() =>
            {
                if (!jPlayerProfile.IsDailyBonusColletedToday  && jHardTutorial.IsTutorialCompleted && !jGameManager.IsFriendMode)
                    View.Show();
            });

            // Both preloader arguments are ignored; any show of the preloader hides the panel.
            ShowPreloaderSignal.AddListener((b, n) =>
            {
                View.Hide();
            });
        }
        #endregion
    }
}
