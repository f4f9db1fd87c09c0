/*
 * A panel view that gets a quest-achievement signal and the game manager by injection and holds
 * one special-effect reference; its post-construct hook does nothing.
 */
using UnityEngine;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.GameManager.Models.api;


public class QuestFinishedPanelView : UIPanelView
{
    [Inject] public SignalOnQuestAchive jSignalOnQuestAchive { get; set; }

    [Inject] public IGameManager jGameManager { get; set; }

    public AllaVex.Engine.UI.UIAnimations.BaseSpecialEffect FirstAnimationEffect;

    [PostConstruct]
    public void PostConstruct()
    {
        
    }
}
