/*
 * Drives the headquarters building panel: registration hooks the view's hide event to deselect the
 * map object, and activation hands the headquarters' target sector to the view before showing it.
 */
namespace AllaVex.Engine.UI.Extensions.HeadQuarterPanel
{
    using Assets.Scripts.Engine.UI.Views;
    using strange.extensions.injector.api;
    using GameLogic.BuildingSystem.MapObjects.Api;
    using GameLogic.BuildingSystem.MapObjects.Models.api;

    public class HeadQuarterPanelMediator : BuildingPanelMediator
    {
        [Inject]
        public HQsView View { get; set; }

        private IHeadQuarter _headQuarter;

        public override MapObjectintTypes TargetMapObjectTypeOfPanel => MapObjectintTypes.HeadQuarter;

        public override void OnRegister()
        {
            base.OnRegister();
            // Closing the panel clears the map selection.
            View.OnHide.AddListener(DeselectObject);
        }

        protected override void OnActivate(IMapObject mapObject)
        {
            IHeadQuarter headQuarter = mapObject as IHeadQuarter;
            // Set before Show so the view opens with this sector.
            View.RelatedBussinessSector = headQuarter.TargetSector;
            View.Show();
        }
    }
}
