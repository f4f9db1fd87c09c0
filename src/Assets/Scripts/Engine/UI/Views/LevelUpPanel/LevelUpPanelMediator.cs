using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

namespace AllaVex.Engine.UI.Views.LevelUpPanel
{
    /// <summary>
    /// Mediator of the level-up panel: when the player reaches a new level (<see cref="UserLevelUpSignal"/>) asks the
    /// UI manager to show the panel for it; the manager shows it at once when only the HUD is open, else queues it
    /// until the open panels have hidden (one panel a level when several levels are reached at once).
    /// </summary>
    public class LevelUpPanelMediator : UIPanelMediator
    {
        [Inject]
        public LevelUpPanelView View { get; set; }

        [Inject]
        public UserLevelUpSignal jUserLevelUpSignal { get; set; }

        [Inject]
        public IUIManager jUIManager { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            jUserLevelUpSignal.AddListener(OnUserLevelUp);
        }

        public override void OnRemove()
        {
            jUserLevelUpSignal.RemoveListener(OnUserLevelUp);
            base.OnRemove();
        }

        private void OnUserLevelUp(LevelUpStructure levelUpStructure)
        {
            jUIManager.ShowPanel<LevelUpPanelView>(levelUpStructure);
        }
    }
}
