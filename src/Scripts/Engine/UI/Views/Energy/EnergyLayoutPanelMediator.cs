/*
 * Shows and hides the energy area overlay through two signals. The show signal carries a power
 * plant, and the mediator opens the view first and then hands it that model. The hide signal is
 * bound directly to the view's Hide.
 */
using strange.extensions.mediation.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.Engine.UI.Views.Energy
{
    public class SignalShowEnergyAoeLayout : strange.extensions.signal.impl.Signal<IPowerPlantMapObject>
    { }

    public class SignalHideEnergyAoeLayout : strange.extensions.signal.impl.Signal
    {}

    public class EnergyLayoutPanelMediator : Mediator
    {
        [Inject]
        public SignalShowEnergyAoeLayout ShowEnergyAoeLayout { get; set; }

        [Inject]
        public SignalHideEnergyAoeLayout SignalHideEnergyAoeLayout { get; set; }

        [Inject]
        public EnergyLayoutPanelView View { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            ShowEnergyAoeLayout.AddListener(OnShowSignalCallback);

            SignalHideEnergyAoeLayout.AddListener(View.Hide);
        }

        private void OnShowSignalCallback(IPowerPlantMapObject powerPlantMapObject)
        {
            View.Show();
            // The model is set after Show, so the view is already open when it receives the power
            // plant.
            View.SetModel(powerPlantMapObject);
        }
    }
}
