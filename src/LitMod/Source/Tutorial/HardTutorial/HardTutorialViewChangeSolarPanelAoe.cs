/*
 * Runs the tutorial step that points the player at the heavy-industry factory and then has them
 * switch the power plant's area-of-effect layout to BottomRight. After a two-second pause it adds
 * a press on the factory's attention short popup, a show-panel action on the power plant, and a
 * press on the BottomRight layout toggle. If the layout is not BottomRight at setup, it also adds
 * a pause that closes the energy panels. The toggle press completes only through
 * OnPowerPlantAoeLayotChanged, once IsMetalBarsNotHungry is true. The fields pass the energy
 * panels and the press action from setup into those callbacks.
 */
#region using directives

using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Views.Energy;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

#endregion

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewChangeSolarPanelAoe : HardTutorialView
    {
        private TutorialActionPressButton _pressLayoutButtonAction;
        private EnergyLayoutPanelView _energyAoeLayoutPanelView;
        private EnergyPanelView _energyPanelView;

        public HardTutorialViewChangeSolarPanelAoe()
        {
        }

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.ChangeSolarPanelAoe)
                return;

            base.OnTutorialStepStarted(stepType, onComplete);
            
            MapObjectView mapObjectView = SindSolarView();
            HudView hudView = UIManager.GetPanel<HudView>();
            _energyPanelView = UIManager.GetPanel<EnergyPanelView>();
            _energyAoeLayoutPanelView = UIManager.GetPanel<EnergyLayoutPanelView>();

            
            // First action in the list, so it comes before the factory popup press.
            AddWaitForSecondsAction(2f);
            
            MinePanelView minePanel = UIManager.GetPanel<MinePanelView>();

            TutorialActionPressButton setMetallbarIn = AddPressButtonAction(GetMetalBarsShortPopupButton, true);
            // FindMetalBarsAttention uses the same factory lookup with the same index argument, so
            // the camera target and the pressed popup come from the same view.
            MapObjectView factoryView = FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Factory, -9999);
            // While the popup press is active, MinePanelView is set not to collect products on
            // show and the ready-products overlay is hidden; the short popup is forced active so
            // there is a button to press.
            setMetallbarIn.OnActivate += delegate
            {
                minePanel.CollectProductsOnShow = false;
                jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(false);
                GetMetalBarsShortPopupButton().gameObject.SetActive(true);
            };
            setMetallbarIn.SetCamera(GetProperPositionForBuilding(factoryView.MapObjectModel), 0.3f, 1f);





            TutorialActionShowPanel showPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            showPanel.Init(FindSolarGameObject);
            showPanel.TargetPanelType = typeof(EnergyPanelView);
            showPanel.NeedDisableBuildingsColliders = true;
            // Repeats the collect and overlay settings from the popup press, and keeps HUD
            // controls disabled until the power plant panel has been shown.
            showPanel.OnActivate += delegate
            {
                hudView.SetButtonsAndTogglesEnabled(false);
                minePanel.CollectProductsOnShow = false;
                jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(false);
            };
            showPanel.OnComplete += delegate
            {
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            showPanel.PermittedColliderBuilding = mapObjectView;
            showPanel.SetReplic("TUTORIAL_REPLIC_FACTORIES_NEED_ELECTRICITY", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.Attention, false);
            showPanel.IsLookerCollidersActive = true;
            showPanel.IsNeedToLockSwipe = true;
            showPanel.SetCamera(GetProperPositionForBuilding(mapObjectView.MapObjectModel), 0f, 2f);
            ActionsToDoList.Add(showPanel);



            VeilParams veilParams = new VeilParams
            {
                PointerMode = PointerMode.Tap,
                OffsetMin = new Vector2(-0.1f, -0.1f),
                OffsetMax = new Vector2(-0.1f, -0.1f)
            };
            _pressLayoutButtonAction = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            _pressLayoutButtonAction.Init(GetLayoutButtonObject, true, veilParams);
            // Listens for layout changes only from activation on; the handler, not the tap,
            // completes this action.
            _pressLayoutButtonAction.OnActivate += delegate
            {
                _energyAoeLayoutPanelView.PowerPlant.EventOnPowerPlantAoeLayotChanged.AddListener(OnPowerPlantAoeLayotChanged);
            };
            _pressLayoutButtonAction.OnComplete += delegate
            {
                _energyAoeLayoutPanelView.SetButtonsAndTogglesEnabled(true);
                _energyPanelView.SetButtonsAndTogglesEnabled(true);
            };

            ActionsToDoList.Add(_pressLayoutButtonAction);

            // Checked once at setup: if the plant already uses BottomRight, no pause is added and
            // the energy panels are not hidden here.
            if (!IsMetalBarsNotHungry())
            {
                TutorialActionWaitForSecond waitForSeconds = AddWaitForSecondsAction(2f);
                waitForSeconds.OnComplete += delegate
                {
                    _energyPanelView.Hide();
                    _energyAoeLayoutPanelView.Hide();
                };
            }
            
            // Both actions receive the same BottomRight check that the layout handler and the
            // pause condition use.
            showPanel.SetDependencyWithAction(IsMetalBarsNotHungry);
            _pressLayoutButtonAction.SetDependencyWithAction(IsMetalBarsNotHungry);
            ActionCompletedCallback();
        }

        /// <summary>
        /// Targets the BottomRight toggle, the only layout for which IsMetalBarsNotHungry returns
        /// true.
        /// </summary>
        private GameObject GetLayoutButtonObject()
        {
            return _energyAoeLayoutPanelView.GetToggleFor(AoeLayout.BottomRight).gameObject;
        }

        /// <summary>
        /// Ignores layouts other than BottomRight. Otherwise it unsubscribes first so the action
        /// cannot be completed again, locks both panels' controls and completes the action, whose
        /// OnComplete unlocks them.
        /// </summary>
        private void OnPowerPlantAoeLayotChanged(IPowerPlantMapObject obj)
        {
            if(IsMetalBarsNotHungry())
            {
                _energyAoeLayoutPanelView.PowerPlant.EventOnPowerPlantAoeLayotChanged.RemoveListener(OnPowerPlantAoeLayotChanged);
                _energyAoeLayoutPanelView.SetButtonsAndTogglesEnabled(false);
                _energyPanelView.SetButtonsAndTogglesEnabled(false);
                _pressLayoutButtonAction.DoCompleteAction();
            }
        }
        
        /// <summary>
        /// Prefers the plant bound to the layout panel. Before one is bound, it reads the first
        /// power plant on the heavy-industry map, so that map needs at least one
        /// IPowerPlantMapObject. Returns true only for BottomRight.
        /// </summary>
        private bool IsMetalBarsNotHungry()
        {
            if (_energyAoeLayoutPanelView.PowerPlant != null)
                return _energyAoeLayoutPanelView.PowerPlant.AoeLayoutType == AoeLayout.BottomRight;

            List<IMapObject> buildings = jGameManager.GetMap(BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId()).FindAllMapObjects(MapObjectintTypes.PowerPlant);
            return ((IPowerPlantMapObject)buildings[0]).AoeLayoutType == AoeLayout.BottomRight;
        }
        

        private GameObject FindSolarGameObject()
        {
            return SindSolarView().gameObject;
        }

        /// <summary>
        /// Supplies the show-panel target, its permitted collider building and its camera position.
        /// </summary>
        public MapObjectView SindSolarView()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.PowerPlant, 0);
        }
        
        /// <summary>
        /// Resolved anew on each call, so the press action and its OnActivate read the popup from
        /// the factory's current attention view.
        /// </summary>
        private GameObject GetMetalBarsShortPopupButton()
        {
            return GetMetalBarsAttention().ShortPopup;
        }
        
        private AllaVex.Engine.UI.Views.WorldSpaceUI.BuildingStatesAttentionView GetMetalBarsAttention()
        {
            return FindMetalBarsAttention().GetComponent<AllaVex.Engine.UI.Views.WorldSpaceUI.BuildingStatesAttentionView>();
        }

        /// <summary>
        /// Returns null when no view is found or the found view is not a FactoryMapObjectView.
        /// </summary>
        private GameObject FindMetalBarsAttention()
        {
            Engine.BuildingSystem.MapObjects.FactoryMapObjectView metalBars = FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Factory, -9999) as AllaVex.Engine.BuildingSystem.MapObjects.FactoryMapObjectView;
            if (metalBars != null)
                return metalBars.GetAttentionGameObject();
            return null;
        }
    }
}
