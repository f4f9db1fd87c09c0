/*
 * Map view for mine buildings that, on Start outside friend mode, reports production slots that
 * have already finished and shows a work-in-progress effect while the mine is still producing.
 */
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using AllaVex.Engine.UI.Views;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using Facebook.Unity;

namespace AllaVex.Engine.BuildingSystem.MapObjects {
    public class MineMapObjectView : NeedPowerMapObjectView {

        [Inject]
        public virtual ProductReadySignal jProductReadySignal { get; set; }

        /// <summary>
        /// base.Start runs first so the base view is set up before the mine's state is read.
        /// </summary>
        protected override void Start() {
            base.Start();

            if (jGameManager.IsFriendMode) {
                return;
            }
            var mine = MapObjectModel as IMineObject;

            if (mine == null) return;
            // Dispatches once per finished slot, each paired with the mine's map id.
            foreach (var slot in mine.CurrentProduceSlots) {
                if (slot.IsFinishedProduce) {
                    jProductReadySignal.Dispatch(slot, mine.MapID);
                }
            }
            // The effect shows only while production is running and nothing is waiting to be
            // collected.
            if (mine.IsProduced() && !mine.HasProductsToCollect) VFXComponent.ShowWorkInProgressEffect();
        }
    }
}
