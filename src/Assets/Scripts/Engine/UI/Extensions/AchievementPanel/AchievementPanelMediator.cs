using Assets.LanraRa.UI.Core.Views;

namespace AllaVex.Engine.UI.Extensions.AchievementPanel
{
    /// <summary>
    /// Mediator of the achievements panel: shows it with the player's achievements when the HUD's achievements button
    /// asks (<see cref="ShowAchievementsPanelSignal"/>) and follows their progress (<see cref="OnAchievementUpdateSignal"/>).
    /// </summary>
    public class AchievementPanelMediator : UIPanelMediator
    {
        [Inject]
        public AchievementPanelView View { get; set; }

        [Inject]
        public ShowAchievementsPanelSignal jShowAchievementsPanelSignal { get; set; }

        [Inject]
        public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            jShowAchievementsPanelSignal.AddListener(ShowPanel);
            jOnAchievementUpdateSignal.AddListener(View.UpdateAchievement);
        }

        public override void OnRemove()
        {
            jShowAchievementsPanelSignal.RemoveListener(ShowPanel);
            jOnAchievementUpdateSignal.RemoveListener(View.UpdateAchievement);
            base.OnRemove();
        }

        private void ShowPanel()
        {
            View.LoadAchievments();
            View.Show();
        }
    }
}
