/*
 * Drives the info panel for agricultural fields on the city map. OnActivate fills and shows the
 * view for the tapped field, and signal listeners hide or deactivate it when the camera swipes,
 * the construct controller changes state, the ground or a player tooltip is tapped, or the
 * preloader clouds finish showing. Once the hard tutorial is completed, the view's switch arrows
 * call Switch. Switch walks a circular list of the sector's fields built by SetFieldsList, skips
 * fields being harvested and reactivates the panel on the chosen one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;

namespace AllaVex.Engine.UI.Extensions.Agricultural
{
    public class AgriculturalPanelMediator : BuildingPanelMediator
    {
        [Inject] public ICamera jGameCamera { get; set; }
        [Inject] public SignalCameraSwipe jSignalOnSwipeCamera { get; set; }
        [Inject] public SignalOnGroundTap jSignalOnGroundTap { get; set; }
        [Inject] public AgriculturalPanelView jView { get; set; }
        [Inject] public SignalPreloaderCloudShowEnded SignalPreloaderCloudShowEnded { get; set; }
        [Inject] public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }
        [Inject] public OnChangeGrowingState jOnChangeGrowingState { get; set; }
        [Inject] public OnPlayerTooltipClickSignal jOnPlayerTooltipClickSignal { get; set; }

        private IAgriculturalField _agriculturalField;
        /// <summary>
        /// The switch order for the current sector and the node Switch moves from. _currentField
        /// stays null until SetFieldsList has run, so Switch needs an earlier activation.
        /// </summary>
        private LinkedList<IAgriculturalField> _fieldList  = new LinkedList<IAgriculturalField>();
        private LinkedListNode<IAgriculturalField> _currentField;
        /// <summary>
        /// True only while Switch calls OnActivate, so the list and its current node are kept
        /// instead of being rebuilt around the new field.
        /// </summary>
        private bool _isSwitched;

        public override void OnRegister()
        {
            base.OnRegister();
            jView.OnPanelViewHideSignal.AddListener(RemoveListeners);
            // Refreshes an open panel only when the shown field has reached Progress3 and is not
            // being harvested; other state changes leave the view as it is.
            jOnChangeGrowingState.AddListener((signal, objects) =>
            {
                if (jView.Visible)
                {
                    var cur = CurrentModel as IAgriculturalField;
                    if (!cur.IsHarvesting && cur.CurrentState == AgriculturalFieldState.Progress3)
                    {
                        jView.UpdatePanel();
                    }
                }
            });
        }

        private void OnCameraSwipeSignal(Vector3F position)
        {
            jView.Hide();
        }

        private void OnConstracControllerChangeState(bool state)
        {
            jView.Hide();
        }

        private void AddListeners()
        {
            jSignalOnConstructControllerChangeState.AddListener(OnConstracControllerChangeState);
            SignalPreloaderCloudShowEnded.AddListener(OnDeactivate);
            jOnPlayerTooltipClickSignal.AddListener(OnDeactivate);
            jSignalOnGroundTap.AddListener(OnDeactivate);
            if (jView.jHardTutorial.IsTutorialCompleted)
            {
                // Removing before adding keeps a single Switch handler if this runs again while
                // the panel is open. Without a completed tutorial, the arrows get no handler.
                jView.OnSwitchField.RemoveListener(Switch);
                jView.OnSwitchField.AddListener(Switch);
            }
        }

        private void RemoveListeners()
        {
            jView.OnSwitchField.RemoveListener(Switch);
            jSignalOnSwipeCamera.RemoveListener(OnCameraSwipeSignal);
            jSignalOnConstructControllerChangeState.RemoveListener(OnConstracControllerChangeState);
            SignalPreloaderCloudShowEnded.RemoveListener(OnDeactivate);
            jOnPlayerTooltipClickSignal.RemoveListener(OnDeactivate);
            jSignalOnGroundTap.RemoveListener(OnDeactivate);
        }

        public override MapObjectintTypes TargetMapObjectTypeOfPanel
        {
            get { return MapObjectintTypes.AgriculturalField; }
        }

        protected override void OnActivate(IMapObject mapObject)
        {
            jSignalOnSwipeCamera.AddOnce(OnCameraSwipeSignal);
            _agriculturalField = mapObject as IAgriculturalField;

            // Non-agricultural objects and fields being harvested leave the panel untouched and
            // add none of the other listeners.
            if (_agriculturalField == null)
            {
                return;
            }
            if (_agriculturalField.IsHarvesting)
            {
                return;
            }

            if (mapObject.MapID != CurrentModel.MapID)
            {
                jView.Hide();
            }

            jView.FertilizeProductId = _agriculturalField.FertilizerProductId;
            if (!_isSwitched)
            {
                SetFieldsList();
            }
            jView.Show();
            jView.Init(_agriculturalField);
            AddListeners();
        }

        protected override void OnDeactivate()
        {
            jView.Hide();
        }

        /// <summary>
        /// Lists every agricultural field on the map of CurrentModel's sector, with the activated
        /// field first and the rest in map order. For example, map fields A, B, C with B tapped
        /// give B, A, C, and the current node becomes B.
        /// </summary>
        private void SetFieldsList()
        {
            _fieldList.Clear();
            ICityMap map = jView.jGameManager.GetMap(CurrentModel.SectorId);
            foreach (IAgriculturalField field in map.MapObjects.Where(f => f is IAgriculturalField).Cast<IAgriculturalField>())
            {
                if (_agriculturalField == field)
                {
                    _fieldList.AddFirst(field);
                }
                else
                {
                    _fieldList.AddLast(field);
                }
            }
            _currentField = _fieldList.First;
            jView.UpdateSwitchArrows(_fieldList.Count);
        }

        /// <summary>
        /// Moves with wrap-around and stops on the first field that is not harvesting, or back at
        /// the start. For example, from B going forward with A harvesting it lands on C; if A and C
        /// both harvest, it returns to B.
        /// </summary>
        public void Switch(bool forward)
        {
            var startField = _currentField;
            do
            {
                if(forward)
                {
                    _currentField = _currentField.Next;
                    if (_currentField == null)
                    {
                        _currentField = _fieldList.First;
                    }
                }
                else
                {
                    _currentField = _currentField.Previous;
                    if (_currentField == null)
                    {
                        _currentField = _fieldList.Last;
                    }
                }
            }
            while (_currentField != startField && _currentField.Value.IsHarvesting);
            CurrentModel = _currentField.Value;
            _isSwitched = true;
            // Listeners are removed first because OnActivate adds them again.
            RemoveListeners();
            OnActivate(CurrentModel);
            _isSwitched = false;
            FocusOnBuilding();
        }

        /// <summary>
        /// Adds the map position, the dimensions, and the sector map view's world x and z plus 1.1
        /// and 0.2. For example, position (10, 4) and dimensions (2, 2) on a map at the origin give
        /// (13.1, 6.2).
        /// </summary>
        protected override Vector2F GetBuildingPosition()
        {
            CityMapView map = jGameManager.GetMapView(CurrentModel.SectorId);
            return CurrentModel.MapPosition + CurrentModel.Dimensions +
                   new Vector2F(map.transform.position.x + 1.1f, map.transform.position.z + 0.2f);
        }
    }
}
