/*
 * Lets the player pick the area layout of a supply-food building with a list of toggles, each
 * paired with one AoeLayout. SetModel binds the building, replaces a Center layout with
 * BottomLeft, and then syncs the toggles so that only the one matching the building's layout is
 * on. Each toggle change reaches OnToggleChanged. That method dispatches SignalOnAnyToogleClicked
 * and switches the building to the layout of whichever toggle is on, if it differs. SetModel must
 * run before any user change, because OnToggleChanged reads SupplyFoodMapBuilding.
 */
namespace AllaVex.Engine.UI.Views.FoodSupply
{
    using System.Collections.Generic;
    using GameLogic.BuildingSystem.MapObjects;
    using GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
    using strange.extensions.mediation.impl;
    using strange.extensions.signal.impl;
    using UnityEngine;
    using UnityEngine.UI;

    public class SignalOnAnyToogleClicked : Signal
    {
    }

    public class SupplyFoodAoeLayoutPanelView : View
    {
        #region Public fields

        public ISupplyFoodMapBuilding SupplyFoodMapBuilding { get; private set; }

        public SignalOnAnyToogleClicked SignalOnAnyToogleClicked = new SignalOnAnyToogleClicked();

        #endregion

        #region Serialized fields

        [SerializeField]
        private GameObject _gameObjectLayoutRaycastBlocker;

        [SerializeField]
        private List<Energy.AoeToggle> _aoeToggles = new List<Energy.AoeToggle>();

        public GameObject GameObjectLayoutRaycastBlocker
        {
            get { return _gameObjectLayoutRaycastBlocker; }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Starts true, so toggle events raised before SetModel are dropped while
        /// SupplyFoodMapBuilding is still unset.
        /// </summary>
        private bool _ignoreToggleChanged = true;

        #endregion
    
        #region Public API

        public Toggle GetToggleFor(AoeLayout layout)
        {
            // Returns the toggle of the first entry whose Layout matches.
            return _aoeToggles.Find((a) => a.Layout == layout).Toggle;
        }

        public void SetModel(ISupplyFoodMapBuilding supplyFoodMapBuilding)
        {
            SupplyFoodMapBuilding = supplyFoodMapBuilding;
            // A Center layout is replaced with BottomLeft before syncing, so the building and the
            // toggles both end up on BottomLeft.
            if (SupplyFoodMapBuilding.AoeLayoutType == AoeLayout.Center)
            {
                SupplyFoodMapBuilding.SwitchAoeLayout(AoeLayout.BottomLeft);
            }
            SetActiveAoe(SupplyFoodMapBuilding.AoeLayoutType);
        }

        private void SetActiveAoe(AoeLayout layout)
        {
            // Setting isOn below raises the toggles' change events. The flag makes OnToggleChanged
            // ignore them, so syncing cannot switch the building's layout.
            _ignoreToggleChanged = true;

            for (int i = 0; i < _aoeToggles.Count; i++)
            {
                Energy.AoeToggle aoeToggle = _aoeToggles[i];
                aoeToggle.Toggle.isOn = aoeToggle.Layout == layout;
            }

            _ignoreToggleChanged = false;
        }

        public void OnToggleChanged(bool isEnabled)
        {
            if (_ignoreToggleChanged)
            {
                return;
            }

            // Fires on every user-driven change, including a toggle turning off, before any layout
            // switch.
            SignalOnAnyToogleClicked.Dispatch();

            for (int i = 0; i < _aoeToggles.Count; i++)
            {
                Energy.AoeToggle aoeToggle = _aoeToggles[i];
                // Only a toggle that is on and differs from the current layout causes a switch. A
                // toggle turning off on its own changes nothing.
                if (aoeToggle.Toggle.isOn && (aoeToggle.Layout != SupplyFoodMapBuilding.AoeLayoutType))
                {
                    SupplyFoodMapBuilding.SwitchAoeLayout(aoeToggle.Layout);
                }
            }
        }

        #endregion
    }
}
