/*
 * Shows a happiness-producing building's area-of-effect layout as toggles and applies the player's
 * choice to that building. SetModel stores the building and turns on the toggle that matches its
 * current layout. OnToggleChanged switches the building to any toggle that is on and differs from
 * the current layout. GetToggleFor returns the Toggle for a given layout. The mediator in
 * Signals_ObsoleteCode.cs shows this panel and calls SetModel when the show signal arrives.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Views.Energy;

namespace AllaVex.Engine.UI.Views.Entertaiment
{
    public class EntertaimentAoeLayoutPanelView : UIPanelView
    {
        public EntertaimentAoeLayoutPanelView()
        {
        }

        [SerializeField] private GameObject _gameObjectLayoutRaycastBlocker;
        /// <summary>
        /// The inspector supplies each pair of layout value and Toggle.
        /// </summary>
        [SerializeField] private List<AoeToggle> _aoeToggles = new List<AoeToggle>();

        public IBuildingProduceHappiness HappinessBuilding { get; private set; }
        public GameObject GameObjectLayoutRaycastBlocker => _gameObjectLayoutRaycastBlocker;
        
        public void SetModel(IBuildingProduceHappiness powerPlant)
        {
            HappinessBuilding = powerPlant;
            // OnToggleChanged reads HappinessBuilding, so SetModel must have run before any toggle
            // event reaches it.
            SetActiveAoe(HappinessBuilding.AoeLayoutType);
        }
        
        public Toggle GetToggleFor(AoeLayout layout)
        {
            // Returns the Toggle of the first entry whose layout matches.
            return _aoeToggles.Find(a => a.Layout == layout).Toggle;
        }

        private void SetActiveAoe(AoeLayout layout)
        {
            for (int i = 0; i < _aoeToggles.Count; i++)
            {
                var toggle = _aoeToggles[i];
                if (toggle.Layout == layout)
                {
                    // Only the matching toggle is set on; the others are left as they are.
                    toggle.Toggle.isOn = true;
                }
            }
        }

        public void OnToggleChanged(bool isEnabled)
        {
            for (int i = 0; i < _aoeToggles.Count; i++)
            {
                var toggle = _aoeToggles[i];
                // Comparing with the current layout means only a real change calls
                // SwitchAoeLayout. For example, once the building is on B, later passes that find
                // B on do nothing.
                if (toggle.Toggle.isOn && toggle.Layout != HappinessBuilding.AoeLayoutType)
                {
                    HappinessBuilding.SwitchAoeLayout(toggle.Layout);
                }
            }
        }
    }
}
