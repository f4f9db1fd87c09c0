/*
 * Map view of the quests building, which reports itself as not movable. AddListeners subscribes to
 * four injected signals and RemoveListeners unsubscribes the same handlers. An attention tap goes
 * through the general map-object tap handling, but only for this building's map ID. A direct
 * building tap opens the quests panel with this model. Achieved and server-completed quest events
 * refresh the attention marker only for quests in this building's business sector. A quests-loaded
 * event refreshes it unconditionally.
 */
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Quests;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    public class QuestsBuildingView : global::Assets.Scripts.Engine.BuildingSystem.MapObjects.AMapBuildingView
    {
        #region Inject

        [Inject]
        public SignalOnQuestsBuildingQuestsAttentionTap SignalOnQuestsBuildingQuestsAttentionTap { get; set; }
        [Inject]
        public SignalOnQuestAchive jSignalOnQuestAchive { get; set; }
        [Inject]
        public SignalOnQuestCompletedOnServer jSignalOnQuestCompletedOnServer { get; set; }
        [Inject]
        public SignalOnQuestsLoaded jSignalOnQuestsLoaded { get; set; }

        #endregion

        public override bool IsMovable
        {
            get { return false; }
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            SignalOnQuestsBuildingQuestsAttentionTap.AddListener(OnQuestsBuildingQuestsAchievedAttentionTap);
            jSignalOnQuestAchive.AddListener(OnQuestAchive);
            jSignalOnQuestCompletedOnServer.AddListener(OnQuestCompletedOnServer);
            jSignalOnQuestsLoaded.AddListener(OnQuestsLoaded);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            SignalOnQuestsBuildingQuestsAttentionTap.RemoveListener(OnQuestsBuildingQuestsAchievedAttentionTap);
            jSignalOnQuestAchive.RemoveListener(OnQuestAchive);
            jSignalOnQuestCompletedOnServer.RemoveListener(OnQuestCompletedOnServer);
            jSignalOnQuestsLoaded.RemoveListener(OnQuestsLoaded);
        }

        private void OnQuestsBuildingQuestsAchievedAttentionTap(IQuestsBuilding obj)
        {
            // Every quests building hears this signal, so only the one whose map ID matches
            // responds.
            if (obj.MapID != MapId)
            {
                return;
            }

            // Goes through the generic map-object tap path instead of opening the panel directly.
            OnMapObjectViewTap();
        }

        protected override void OnBuildingTap()
        {
            // The panel receives the whole map object model.
            jUIManager.ShowPanel<QuestsBuildingPanelView>(MapObjectModel);
        }

        private void OnQuestsLoaded()
        {
            ShowAttentionIfNeeded();
        }

        private void OnQuestCompletedOnServer(IQuest quest, List<IAwardAction> awards)
        {
            // The quest's sector is cast to int and compared with the raw value of the building's
            // sector ID, so quests from other sectors leave the marker as it is.
            if ((int)quest.BusinessSector == MapBuildingModel.SectorId.Value)
            {
                ShowAttentionIfNeeded();
            }
        }

        private void OnQuestAchive(IQuest quest)
        {
            // Applies the same sector filter as server completion, so an achieved quest refreshes
            // only its own sector's building.
            if ((int)quest.BusinessSector == MapBuildingModel.SectorId.Value)
            {
                ShowAttentionIfNeeded();
            }
        }
    }
}
