using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.HelpersLogic.SocialSystem.Models;
using Assets.Scripts.States.First_State;
using AllaVex.Engine.Services;
using AllaVex.Engine.UI.Views;
using AllaVex.Engine.UI.Views.Windows.CollectAllWindow;
using AllaVex.Engine.UI.Views.Windows.Shop.IAPShop;
using AllaVex.Engine.UI.Views.Windows.StrangeUI;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api.Signals;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Services.SwipeToRemoveService;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Signals;
using AllaVex.GameLogic.GameManager.Models.api.NotInstantiatebleObject.Scene;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Settings.PropertyTypes;
using AllaVex.GameLogic.UI.Models;
using AllaVex.GameLogic.UI.Signals;
using UnityEngine;
using AllaVex.GameLogic.UpdateStates.PlayerProfileDependency.Models.energy;
using Facebook.Unity;

namespace AllaVex.Engine.BuildingSystem.MapObjects {
    public class MineMapObjectView : NeedPowerMapObjectView {

        [Inject]
        public virtual ProductReadySignal jProductReadySignal { get; set; }

        protected override void Start() {
            base.Start();

            if (jGameManager.IsFriendMode) {
                return;
            }
            var mine = MapObjectModel as IMineObject;

            if (mine == null) return;
            foreach (var slot in mine.CurrentProduceSlots) {
                if (slot.IsFinishedProduce) {
                    jProductReadySignal.Dispatch(slot, mine.MapID);
                }
            }
            if (mine.IsProduced() && !mine.HasProductsToCollect) VFXComponent.ShowWorkInProgressEffect();
        }
    }
}
