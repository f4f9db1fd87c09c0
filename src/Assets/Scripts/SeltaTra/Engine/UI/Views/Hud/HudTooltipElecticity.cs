/*
 * Tooltip that, each time it is shown, fills two text fields with the current city's energy use
 * and energy limit, read from the game manager.
 */
using UnityEngine;
using UnityEngine.UI;
using AllaVex.GameLogic.GameManager.Models.api;
using strange.extensions.mediation.impl;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    public class HudTooltipElecticity : UiTooltipPanelView
    {
        [SerializeField] private Text _electricityCapacity;
        [SerializeField] private Text _electricityCurrent;
       
        [Inject] public IGameManager jGameManager { get; set; }

        public override void Show()
        {
            base.Show();
               
            // Values are read only in Show, after base.Show, so an open tooltip does not follow
            // later energy changes.
            int energyLimit = jGameManager.CurrentUserCity.CityEnergy.EnergyLimit;
            int energyUse = jGameManager.CurrentUserCity.CityEnergy.EnergyUse;
            
            _electricityCurrent.text = energyUse.ToString();
            _electricityCapacity.text = energyLimit.ToString();
        }
    }
}
