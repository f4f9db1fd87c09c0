/*
 * Routes construction requests to one of two constructors, one for buildings and one for roads,
 * and keeps which one is active. It subscribes to selection, long-tap and road-mode signals in
 * PostConstruct. Selecting a road object, or turning road mode on, switches to the road
 * constructor, while building placement and long taps switch back to the building constructor. The
 * read-only properties report the active constructor's state, so they need PostConstruct to have
 * run first.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.BuildingSystem
{
    public class ConstructionController : IConstructionController
    {
        /// <summary>
        /// Set to the building constructor in PostConstruct; the delegating properties would fail
        /// before then.
        /// </summary>
        private BaseConstructor _currentConstructor;

        [Inject] public BuildingConstructor jBuildingConstructor { get; set; }
        [Inject] public RoadConstructor jRoadConstructor { get; set; }
        [Inject] public IMapObjectsGenerator jMapObjectsGenerator { get; set; }
        [Inject] public IDebug Debug { get; set; }

        [Inject] public SignalOnMapObjectChangedSelect jSignalOnMapObjectChangedSelect { get; set; }
        [Inject] public SignalOnLongTapMapObjectView jSignalOnLongTapMapObjectView { get; set; }
        [Inject] public CityMap.Controllers.SignalBuildRoadModeChange jSignalBuildRoadModeChange { get; set; }

        #region IMapConstructor

        public bool IsRoadBuildingMode
        {
            get { return jRoadConstructor.IsRoadBuildingMode; }
        }

        public bool IsCreateRoad
        {
            get { return jRoadConstructor.IsCreateRoad; }
        }

        public virtual bool IsCurrentlySelectObject
        {
            get { return _currentConstructor.IsCurrentlySelectObject; }
        }

        public virtual bool IsBuildModeEnabled
        {
            get { return _currentConstructor.IsBuildModeEnabled; }
        }
        
        public virtual MapObjectView SelectedObjectView
        {
            get { return _currentConstructor.SelectedObjectView; }
        }

        public virtual IMapObject SelectedModel
        {
            get { return _currentConstructor.SelectedModel; }
        }

        public virtual bool IsAreaFree
        {
            get { return _currentConstructor.IsAreaFree; }
        }

        [PostConstruct]
        public void PostConstruct()
        {
            jSignalOnMapObjectChangedSelect.AddListener(OnSelectMapObject);
            jSignalOnLongTapMapObjectView.AddListener(OnLongTap);
            jSignalBuildRoadModeChange.AddListener(BuildRoadModeChanged);
            _currentConstructor = jBuildingConstructor;
        }

        #region Операции управления режимом конструктора


        /// <summary>
        /// A new object is refused while the active constructor is already placing one, unless a
        /// road is being created.
        /// </summary>
        public bool CreateMapObject(Id<IMapObjectType> id, int level, Id<City.Models.Api.IBusinessSector> sectorID, Vector3F position = new Vector3F())
        {
            if (_currentConstructor.IsBuildNewBuilding && !IsCreateRoad)
                return false;

            return _currentConstructor.CreateMapObject(id, sectorID, position);
        }

        public void PlaceMapObject(Vector2F newPosition)
        {
            // Dragging is ignored while road build mode is on. Otherwise it forces the building
            // constructor to be active before forwarding.
            if (jRoadConstructor.IsBuildModeEnabled)
                return;
            _currentConstructor = jBuildingConstructor;
            jBuildingConstructor.PremoveMapObject(newPosition);
        }


        public void ConfirmChangeObject()
        {
            _currentConstructor.ConfirmChangeObject();
        }

        public void CancelChangeObject()
        {
            _currentConstructor.CancelChangeObject();
        }

        #endregion

        #region Обработчики событий

        private void OnSelectMapObject(MapObjectView sender, bool isSelected)
        {
            if (!isSelected) return;

            // The active constructor is chosen by the selected object's type: roads go to the road
            // constructor, everything else to the building constructor.
            _currentConstructor = (sender.MapObjectModel.MapObjectType == MapObjects.Models.api.MapObjectintTypes.Road) ? (BaseConstructor) jRoadConstructor : jBuildingConstructor;

            _currentConstructor.OnSelectMapObject(sender, true);
        }

        private void BuildRoadModeChanged(bool state)
        {
            // A pending edit is cancelled and both constructors leave build mode before the new
            // one is chosen, so no half-finished placement carries over.
            CancelChangeObject();
            SwithOffBuildingMode();

            if (state)
            {
                _currentConstructor = jRoadConstructor;
                _currentConstructor.IsBuildModeEnabled = true;
            }
            else
            {
                _currentConstructor = jBuildingConstructor;
                _currentConstructor.IsBuildModeEnabled = false;
            }
        }


        //Фикс для бага с двойным вызовом сигнала
        private void OnLongTap(int time, Vector3F position, MapObjectView pressedObject)
        {
            // Long taps are ignored while either constructor is already in build mode.
            if (jBuildingConstructor.IsBuildModeEnabled) return;
            if (!jRoadConstructor.IsBuildModeEnabled)
            {
                _currentConstructor = jBuildingConstructor;
                jBuildingConstructor.OnLongTap(time, pressedObject);
            }
        }

        #endregion

        #region Инструментарий

        private void SwithOffBuildingMode()
        {
            jBuildingConstructor.SwithOffBuildingMode();
            jRoadConstructor.SwithOffBuildingMode();
        }

        #endregion

        #endregion
    }
}
