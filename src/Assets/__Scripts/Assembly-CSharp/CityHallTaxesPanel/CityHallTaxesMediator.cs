/*
 * Mediates the city hall taxes panel for CityHall map objects. On activation it shows the view
 * only when the object is an ICityHall that is not upgrading. Any other object leaves the panel
 * hidden and _cityHall unchanged.
 */
using Assets.LanraRa.UI.Core;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;


namespace AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes
{
    public class CityHallTaxesMediator : BuildingPanelMediator
    {
        private ICityHall _cityHall;

        [Inject]
        public CityHallTaxesView jView { get; set; }

        public override MapObjectintTypes TargetMapObjectTypeOfPanel
        {
            get { return MapObjectintTypes.CityHall; }
        }

        protected override void OnActivate(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject mapObject)
        {
            var cityHall = mapObject as ICityHall;
            // The `as` cast gives null for objects that are not city halls, so the null check
            // covers both a wrong type and a null object.
            if (cityHall != null && !cityHall.IsUpgradingNow)
            {
                _cityHall = cityHall;
                jView.Show(_cityHall);
            }
        }
    }
}
