/*
 * Tracks whether one map object is selected. The shared change-select signal carries a map id and
 * a state and reaches every instance. Each instance acts only when the id matches its target's
 * model. On a real change it dispatches its own bool signal and the global changed-select signal
 * with the target. Disposal deselects first, so listeners hear the object become unselected before
 * they are all dropped.
 */
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectSelect  :  MapObjectViewComponent
    {
        /// <summary>
        /// Other components on the same view, such as the static animations and motion arrows,
        /// subscribe here to follow selection.
        /// </summary>
        public Signal<bool>            SignalOnSelectChanged   =  new Signal<bool>();

        private bool            _isSelected;
 
        public bool             IsSelected
        {
            get
            {
                return _isSelected;
            }

            // The setter dispatches only when the value actually changes, so setting the same
            // value twice is silent.
            protected set
            {
                if(_isSelected != value)
                {
                    _isSelected = value;
                    SignalOnSelectChanged.Dispatch(_isSelected);
                }
            }
        }

        [Inject]
        public SignalMapObjectChangeSelect      jSignalMapObjectChangeSelect                { get; set; }

        [Inject]
        public SignalOnMapObjectChangedSelect   jSignalOnMapObjectChangedSelect             { get; set; }

        public override void InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target); 

            jSignalMapObjectChangeSelect.AddListener(OnMapObjectChangeSelect);
        }

        public override void DisposeComponent()
        {
            // This must come before RemoveAllListeners so subscribers still receive the false
            // state.
            ChangeSelect(false);
            SignalOnSelectChanged.RemoveAllListeners();
            SignalOnSelectChanged.RemoveAllOnceListeners();

            jSignalMapObjectChangeSelect.RemoveListener(OnMapObjectChangeSelect);

            base.DisposeComponent();
        }

        protected virtual void OnMapObjectChangeSelect(Id<IMapObject> mapId, bool state)
        {
            ThrowExceptionIfNotInitilized();

            // Each component sees every broadcast. For a signal naming another object's id, or
            // when the target or its model is null, this one does nothing.
            if(Target == null || 
               Target.MapObjectModel == null ||
               Target.MapObjectModel.MapID != mapId)
            {
                return;
            }

            ChangeSelect(state);
        }

        public virtual void ChangeSelect(bool state)
        {
            // The guard keeps the global signal to one dispatch per actual change.
            if(IsSelected != state)
            {
                IsSelected = state;
                jSignalOnMapObjectChangedSelect.Dispatch(Target, IsSelected);
            }
        }
    }
}
