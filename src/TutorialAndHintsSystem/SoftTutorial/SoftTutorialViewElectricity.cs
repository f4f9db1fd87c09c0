/*
 * Queues the electricity soft tutorial as a chain of actions built through base-class helpers. The
 * launch handler first waits for open panels to close. It then shows a replic with the camera on a
 * dwelling and asks the player to press that dwelling's attention button. When the player lacks
 * any of three products, more replics follow, plus a repair of the heavy-industry order desk if it
 * is locked and a tap that opens its order panel. Actions run in the order they are added, and
 * ActionCompletedCallback is called once the queue is built. The finder methods search the map
 * again on every call instead of caching views.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial {
    using Assets.LanraRa.UI.Core.Views;
    using Assets.LanraRa.Utilities;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using Assets.Scripts.Engine.UI.Views.Hud;
    using Assets.Scripts.Engine.UI.Views.UpgradePanel;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using AllaVex.GameLogic.MinePanel;
    using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
    using UnityEngine;

    public class SoftTutorialViewElectricity : SoftTutorialView {
        public SoftTutorialViewElectricity() {
        }

        #region SoftTutorialView implementation

        protected override SoftTutorialType SoftTutorialType {
            get {
                return SoftTutorialType.Electricity;
            }
        }

        /// <summary>
        /// The handler can be called with any tutorial type, so the early return keeps this view
        /// from queuing actions for another tutorial's launch.
        /// </summary>
        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType) {
            if (softTutorialType != SoftTutorialType)
                return;
            base.OnNeedToLaunchSoftTutorial(softTutorialType);
            AddWaitForAllPanelsClosedAction();
            // The dwelling is looked up once here to place the camera. GetAttentionButton looks it
            // up again when the press action needs its target.
            var dwelling = FindDwelling();
            var replicLookToAttentionButton = AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_CITIZENS_LACK_ELECTRICITY", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);
            replicLookToAttentionButton.SetCamera(dwelling.MapObjectModel.MapPosition, 0.2f, 2f);
            // GetAttentionButton is passed as a method group, so the button is resolved when the
            // press action asks for it, not while the queue is built.
            AddPressButtonAction(GetAttentionButton, true, true);
            // The branch runs when any of the three product counts is zero. For example, counts 2,
            // 0 and 5 make IsProductsEnough return false.
            if (!IsProductsEnough()) {
                AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_WE_NEED_BATTERIES", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt).OnComplete += () => {
                    UIManager.GetPanel<EnergyPanelView>();
                };
                var replicHelp = AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_DONT_WORRY_ILL_HELP_YOU", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.LookAt);
                // Hiding the upgrade panel when the engineer's replic completes leaves the map
                // free for the order-desk steps queued next.
                replicHelp.OnComplete += () => {
                    UIManager.GetPanel<UpgradePanelView>().Hide();
                };
                var industrialOrderDesk = FindIndustrialOrderDesk();
                // The explicit cast throws InvalidCastException if the desk's model is not an
                // IMapBuilding. Repair actions are queued only for a locked desk, and always
                // before the panel-open action.
                if (((IMapBuilding) industrialOrderDesk.MapObjectModel).IsLocked) {
                    AddRepairBuildingActions(GetProperPositionForBuilding(industrialOrderDesk.MapObjectModel), BusinessSectorsTypes.HeavyIndustry, FindIndustrialOrderDeskGameObject, FindIndustrialOrderDesk());
                }
                AddShowBuildingPanelAction(typeof(OrderDeskPanelView), BusinessSectorsTypes.HeavyIndustry, FindIndustrialOrderDeskGameObject, Vector2.zero, Vector2.zero, PointerMode.Tap, false);
                AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_LETS_TRADE_FOR_BATTERY", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.Cool);
            }
            ActionCompletedCallback();
        }

        #endregion

        /// <summary>
        /// Returns true only when each of the three product ids has a count above zero. A single
        /// empty product makes it false.
        /// </summary>
        bool IsProductsEnough() {
            return jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)426L) > 0 &&
                  jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)425L) > 0 &&
                  jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)427L) > 0;
        }

        MapObjectView FindDwelling() {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.DwellingHouse);
        }

        MapObjectView FindIndustrialOrderDesk() {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.OrderDesk);
        }

        GameObject FindIndustrialOrderDeskGameObject() {
            return FindIndustrialOrderDesk().gameObject;
        }

        /// <summary>
        /// Public, and it searches for the dwelling again on each call, so it returns the button of
        /// whatever dwelling is found at that moment.
        /// </summary>
        public GameObject GetAttentionButton() {
            return FindDwelling().GetAttentionButton().gameObject;
        }
    }
}
