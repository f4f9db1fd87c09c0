/*
 * Shows or clears the laboratory's attention icon on the map. ShowAttentionIfNeeded runs once when
 * the building is placed, and again on every producing-state signal while listeners are active.
 * AddListeners attaches that signal and RemoveListeners detaches it. The building also reports
 * itself as not movable and ignores taps.
 */
namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using strange.extensions.signal.impl;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
    using Assets.Scripts.Engine.Rx;
    using Assets.Scripts.Engine.UI.Views;

    public class LaboratoryMapObjectView : AMapBuildingView
    {
        /// <summary>
        /// Injected signal; ShowAttentionIfNeeded stays attached to it between AddListeners and
        /// RemoveListeners.
        /// </summary>
        [Inject]
        public SignalOnLaboratoryProducingStateChanged jSignalOnLaboratoryProducingStateChanged { get; set; }

        /// <summary>
        /// behavior for the corresponding map view 
        /// </summary>
        public override bool IsMovable
        {
            get { return false; }
        }

        #region MapObjectFunctions

        public override void OnSettedOnMap(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject model)
        {
            base.OnSettedOnMap(model);
            // Runs after the base setup, so the icon reflects the model's status at placement
            // rather than waiting for the next state change.
            ShowAttentionIfNeeded();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            jSignalOnLaboratoryProducingStateChanged.AddListener(ShowAttentionIfNeeded);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            jSignalOnLaboratoryProducingStateChanged.RemoveListener(ShowAttentionIfNeeded);
        }

        #endregion MapObjectFunctions

        #region MoveBuilding
        protected override void OnBuildingTap()
        {
            // block the opening of the "Move & Store" panel for the laboratory
        }
        #endregion MoveBuilding


        protected override void ShowAttentionIfNeeded()
        {
            // In friend mode, behind the preloader clouds, or in a locked sub-sector, the icon is
            // cleared and the laboratory status is not checked at all.
            if (jGameManager.IsFriendMode
                || jUIManager.IsPreloaderCloudsActive
                || MapBuildingModel.IsObjectInLockedSubSector())
            {
                AttentionComponent.FreeView(true);
                return;
            }

            var laboratoryBuilding = MapObjectModel as ILaboratory;
            if (laboratoryBuilding == null)
            {
                jDebug.LogError("LaboratoryMapObjectView:OnSettedOnMap something went wrong, model isn't ILaboratory");
            }
            else
            {
                // The crystal icon needs both a completed tutorial and ReadyToCollect. For
                // example, a ready laboratory before the tutorial ends falls through to
                // FreeView(false).
                if (jHardTutorial.IsTutorialCompleted
                    && laboratoryBuilding.Status == ELaboratoryStatus.ReadyToCollect)
                {
                    AttentionComponent.ShowIcon(UI.Views.AttentionData.AttentionsTypes.Crystals);
                }
                else
                {
                    AttentionComponent.FreeView(false);
                }
            }
        }

    }
}
