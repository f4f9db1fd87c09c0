/*
 * Points the player at a newly available quest by queuing a single action that opens the quest
 * panel from QuestsButton. The panel type serves as both target and permitted panel, looker
 * colliders are disabled, and the arrow is drawn on top. The first list entry is then made to
 * depend on this action's pre-activation check before ActionCompletedCallback proceeds.
 */
using Assets.LanraRa.UI.Core;
using Assets.Scripts.GameLogic.ReplicsSystem.impl;
using Assets.Scripts.GameLogic.ScreenEffectsSystem;
using Assets.Scripts.GameLogic.ScreenEffectsSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.views;
using Assets.Scripts.Utils.Analytics.Data;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.Engine.UI.Extensions.Tutorial;
using AllaVex.Engine.UI.GamePanel;
using AllaVex.GameLogic.BuildingSystem.City.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.ProductionSystem.Api;
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintViewNewQuestAvailable : HintView
    {
        /// <summary>
        /// The old serialized name is kept so that Unity still loads scene values saved under
        /// TutorialQuestBoardMapObject.
        /// </summary>
        [FormerlySerializedAs("TutorialQuestBoardMapObject")]
        public GameObject QuestsButton;

        public override HintType HintType
        {
            get { return HintType.NewQuestAvailable; }
        }

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);


            TutorialActionShowPanel actionOpenQuestPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            actionOpenQuestPanel.TargetPanelType = typeof(AllaVex.Engine.UI.Extensions.QuestPanel.QuestPanelView);
            // This is the same button and arrow setup as the quest-reward hint, just without the
            // claim step after it.
            actionOpenQuestPanel.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, QuestsButton,
                true, this, new VeilParams { arrowMode = EArrowMode.Top });
            actionOpenQuestPanel.IsLookerCollidersActive = false;
            actionOpenQuestPanel.PermittedPanelType = typeof(AllaVex.Engine.UI.Extensions.QuestPanel.QuestPanelView);
            ActionsToDoList.Add(actionOpenQuestPanel);

            // The list already holds the new action at this point, so reading [0] is safe.
            ActionsToDoList[0].SetDependencyWithAction(actionOpenQuestPanel.PreActivateIsCompletedCheck);
            ActionCompletedCallback();
        }
    }
}
