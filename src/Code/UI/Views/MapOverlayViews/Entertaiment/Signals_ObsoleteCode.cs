/*
 * Declares the show and hide signals for the happiness area-of-effect layout, and the mediator
 * that ties them to EntertaimentAoeLayoutPanelView. The show signal carries the
 * happiness-producing building; the mediator shows the panel and then passes that building to
 * SetModel. The hide signal takes no arguments and is wired straight to the view's Hide.
 * EntertainmentPanelMediator and EntertaimentPanelView dispatch these signals.
 */
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.Engine.UI.Views.Energy;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.Entertaiment
{
    public class SignalShowHappinessAoeLayout : Signal<GameLogic.BuildingSystem.MapObjects.Models.Happiness.IBuildingProduceHappiness>
    {
        public SignalShowHappinessAoeLayout()
        {
        }
    }
    
    public class SignalHideHappinessAoeLayout : Signal
    {
        public SignalHideHappinessAoeLayout()
        {
        }
    }
    
    public class EntertaimentAoeLaoutPanelMediator : Mediator
    {
        public EntertaimentAoeLaoutPanelMediator()
        {
        }

        /// <summary>
        /// Despite the Energy in their names, these two properties hold the happiness show and hide
        /// signals.
        /// </summary>
        [Inject] public SignalShowHappinessAoeLayout SignalShowEnergyAoeLayout { get; set; }
        [Inject] public SignalHideHappinessAoeLayout SignalHideEnergyAoeLayout { get; set; }
        [Inject] public EntertaimentAoeLayoutPanelView View { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            
            // View.Hide is registered directly as the listener, so every hide dispatch closes the
            // layout panel, whether or not it is open.
            SignalHideEnergyAoeLayout.AddListener(View.Hide);
            
            SignalShowEnergyAoeLayout.AddListener(OnShowSignalCallback);
        }

        private void OnShowSignalCallback(GameLogic.BuildingSystem.MapObjects.Models.Happiness.IBuildingProduceHappiness buildingProduceHappiness)
        {
            // The panel is shown first; SetModel then turns on the toggle for the building's
            // current layout.
            View.Show();
            
            View.SetModel(buildingProduceHappiness);
        }
    }
}
