/*
 * Runs the tutorial step in which the player opens the town's entertainment building and switches
 * its area-of-effect layout to BottomRight. OnTutorialStepStarted adds a show-panel action on that
 * building, then a press on the BottomRight layout toggle. If the layout was not already
 * BottomRight when the step started, it also adds a two-second pause that closes both panels. The
 * press action does not finish on its own tap: on activation it subscribes
 * OnHappinessAoeLayotChanged, which completes it only once the layout check passes. The three
 * fields carry the panels and the press action from step setup into those callbacks.
 */
#region using directives

using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Views.Entertaiment;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

#endregion

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewChangeHappinessBuildingAoe : HardTutorialView
    {
        /// <summary>
        /// Kept in a field so OnHappinessAoeLayotChanged can complete it from the layout event.
        /// </summary>
        private TutorialActionPressButton _pressLayoutButtonAction;
        private EntertaimentAoeLayoutPanelView _entertaimentAoeLayoutPanelView;
        private EntertaimentPanelView _entertaimentPanelView;

        public HardTutorialViewChangeHappinessBuildingAoe()
        {
        }

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.ChangeHappinessBuildingAoe)
                return;

            base.OnTutorialStepStarted(stepType, onComplete);

            MapObjectView mapObjectView = FindEntertaiment();
            _entertaimentPanelView = UIManager.GetPanel<EntertaimentPanelView>();
            _entertaimentAoeLayoutPanelView = UIManager.GetPanel<EntertaimentAoeLayoutPanelView>();

            TutorialActionShowPanel showPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            showPanel.Init(FindEntertaimentGameObject);
            showPanel.TargetPanelType = typeof(EntertaimentPanelView);
            // Building colliders are disabled except on the entertainment building, and swiping is
            // locked, so tapping that building is the way forward.
            showPanel.NeedDisableBuildingsColliders = true;
            showPanel.PermittedColliderBuilding = mapObjectView;
            showPanel.IsNeedToLockSwipe = true;
            showPanel.SetReplic("TUTORIAL_REPLIC_THIS_BUILDING_ISNT_COVERED", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, false);
            showPanel.IsLookerCollidersActive = true;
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
            // The handler is subscribed only when the press becomes active, so layout changes made
            // before that do not reach it.
            _pressLayoutButtonAction.OnActivate += delegate
            {
                _entertaimentAoeLayoutPanelView.HappinessBuilding.EventOnHappinessAoeLayotChanged.AddListener(OnHappinessAoeLayotChanged);
            };
            _pressLayoutButtonAction.OnComplete += delegate
            {
                _entertaimentAoeLayoutPanelView.SetButtonsAndTogglesEnabled(true);
                _entertaimentPanelView.SetButtonsAndTogglesEnabled(true);
            };

            ActionsToDoList.Add(_pressLayoutButtonAction);

            // Evaluated once while the actions are built: when the layout is already BottomRight,
            // no pause is added and the panels are not hidden here.
            if (!IsEntertaimentNotHungry())
            {
                TutorialActionWaitForSecond waitForSeconds = AddWaitForSecondsAction(2f);
                waitForSeconds.OnComplete += delegate
                {
                    _entertaimentPanelView.Hide();
                    _entertaimentAoeLayoutPanelView.Hide();
                };
            }

            // Both actions receive the same BottomRight check that the layout handler and the
            // pause condition above use.
            showPanel.SetDependencyWithAction(IsEntertaimentNotHungry);
            _pressLayoutButtonAction.SetDependencyWithAction(IsEntertaimentNotHungry);


            ActionCompletedCallback();
        }

        /// <summary>
        /// Returns the toggle for BottomRight, the same layout that IsEntertaimentNotHungry tests,
        /// so the toggle the press targets is the one that can complete it.
        /// </summary>
        private GameObject GetLayoutButtonObject()
        {
            return _entertaimentAoeLayoutPanelView.GetToggleFor(AoeLayout.BottomRight).gameObject;
        }

        /// <summary>
        /// Other layouts leave the press pending. On BottomRight the listener is removed first so
        /// later changes cannot complete the action again, panel controls are locked, and then the
        /// action is completed, whose OnComplete re-enables them.
        /// </summary>
        private void OnHappinessAoeLayotChanged(IBuildingProduceHappiness obj)
        {
            if (IsEntertaimentNotHungry())
            {
                _entertaimentAoeLayoutPanelView.HappinessBuilding.EventOnHappinessAoeLayotChanged.RemoveListener(OnHappinessAoeLayotChanged);
                _entertaimentAoeLayoutPanelView.SetButtonsAndTogglesEnabled(false);
                _entertaimentPanelView.SetButtonsAndTogglesEnabled(false);
                _pressLayoutButtonAction.DoCompleteAction();
            }
        }

        /// <summary>
        /// Reads the layout from the panel's bound building when it has one. Otherwise it falls
        /// back to the first entertainment building on the town map, so at least one must exist
        /// there and implement IBuildingProduceHappiness. Returns true only for BottomRight.
        /// </summary>
        private bool IsEntertaimentNotHungry()
        {
            if(_entertaimentAoeLayoutPanelView.HappinessBuilding != null)
                return _entertaimentAoeLayoutPanelView.HappinessBuilding.AoeLayoutType == AoeLayout.BottomRight;

            List<IMapObject> buildings = jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId()).FindAllMapObjects(MapObjectintTypes.EntertainmentBuilding);
            return ((IBuildingProduceHappiness)buildings[0]).AoeLayoutType == AoeLayout.BottomRight;
        }
        
        
        private GameObject FindEntertaimentGameObject()
        {
            return FindEntertaiment().gameObject;
        }

        private MapObjectView FindEntertaiment()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.EntertainmentBuilding, 0);
        }
    }
}
