/*
 * Binds the injected CinemaPanelView to map objects of type Cinema. On register it hooks the
 * view's OnHide event to DeselectObject, so closing the panel also clears the map selection.
 * OnActivate does no work, so activating a cinema object only goes through the base mediator.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UI.Core;
using strange.extensions.mediation.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Extensions;

namespace AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel
{
    /// <summary>
    /// Video attention tap.
    /// </summary>
    public class SignalOnCinenaAttentionTap : strange.extensions.signal.impl.Signal
    { }

    public class CinemaPanelMediator : BuildingPanelMediator
    {
        #region Properties

        [Inject]
        public CinemaPanelView View { get; set; }

        #endregion

        public override void OnRegister()
        {   
            base.OnRegister();
           
            // Registered after base.OnRegister so the base mediator's setup is done before the
            // hide hook exists.
            View.OnHide.AddListener(DeselectObject);
        }


        public override MapObjectintTypes TargetMapObjectTypeOfPanel
        {
            get
            {
                return MapObjectintTypes.Cinema;
            }
        }

        protected override void OnActivate(IMapObject mapObject)
        {
        }
    }

}
