/*
 * Shows one of several serialized how-to help panels on request and hides all of them at once when
 * an advanced panel reports it has finished. Only the happiness and burgers panels are subscribed
 * for completion. OnHowToShowed then dispatches the tutorial animation-ended signal before hiding
 * every panel.
 */
using Assets.LanraRa.UI.Core.Views;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class HowToController : View
    {
        [SerializeField] private UIPanelView _harvestTheFieldsHelpBox;

        [SerializeField] private UIPanelView _sowTheFieldsHelpBox;

        [SerializeField] private UIPanelView _ironProductionHelpBox;

        [SerializeField] private UIPanelView _ironBarProductionHelpBox;

        [SerializeField] private UIPanelView _breadProductionHelpBox;

        [SerializeField] private UIPanelView _howToElectricityHelpBox;

        [SerializeField] private UIPanelView _howToHappinessHelpBox;

        [SerializeField] private UIPanelView _howToBoostProductionHelpBox;

        [SerializeField] private UIPanelView _howToBurgers;

        [Inject]
        public SignalTutorialHowToAnimationEnded jSignalTutorialHowToAnimationEnded { get; set; }

        //PROCEDURE CALLERS:
        public void ShowHowToHarvestCrops()
        {
            _harvestTheFieldsHelpBox.Show();
        }

        public void ShowHowToPlantCrops()
        {
            _sowTheFieldsHelpBox.Show();
        }

        public void ShowHowToProduceIron()
        {
            _ironProductionHelpBox.Show();
        }

        public void ShowHowToProduceIronBar()
        {
            _ironBarProductionHelpBox.Show();
        }

        public void ShowHowToProduceBread()
        {
            _breadProductionHelpBox.Show();
        }

        public void ShowHowToElectricity()
        {
            _howToElectricityHelpBox.Show();
        }

        public void ShowHowToHappiness()
        {
            // This field must hold a HowToPanelAdvanced, otherwise the cast on the next line
            // throws an InvalidCastException; AddOnce drops the listener after it fires once, so
            // each show needs its own subscription.
            _howToHappinessHelpBox.Show();
            ((HowToPanelAdvanced)_howToHappinessHelpBox).SignalOnFinished.AddOnce(OnHowToShowed);
        }

        public void ShowHowToBurgers()
        {
            // Same completion wiring as the happiness panel; the serialized panel must be a
            // HowToPanelAdvanced for the cast to succeed.
            _howToBurgers.Show();
            ((HowToPanelAdvanced)_howToBurgers).SignalOnFinished.AddOnce(OnHowToShowed);
        }

        public void ShowHowToBoostProduction()
        {
            _howToBoostProductionHelpBox.Show();
        }


        public void OnHowToShowed()
        {
            // Listeners are notified before any Hide call runs.
            jSignalTutorialHowToAnimationEnded.Dispatch();
            // Every panel is hidden, not only the one that finished, so whichever panel was open
            // gets closed.
            _harvestTheFieldsHelpBox.Hide();
            _sowTheFieldsHelpBox.Hide();
            _ironProductionHelpBox.Hide();
            _ironBarProductionHelpBox.Hide();
            _breadProductionHelpBox.Hide();
            _howToElectricityHelpBox.Hide();
            _howToHappinessHelpBox.Hide();
            _howToBoostProductionHelpBox.Hide();
            _howToBurgers.Hide();
        }
    }
}
