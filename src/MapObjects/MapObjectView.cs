/*
 * Unity view for one object placed on the city map, combining pooling, isometric depth sorting and
 * a set of pluggable view components. Awake registers with the injection context, pulls each
 * component named by GetComponentsNames from the binder into a dictionary keyed by its runtime
 * type, and computes the iso box. OnSettedOnMap then stores the model, builds the sprite graphics
 * and, outside friend mode, calls SetInteractable(true), which initializes the components and adds
 * signal listeners once; SetInteractable(false) undoes both. Selecting the object lifts it above
 * every other object's depth until it is deselected and the map re-sorts.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.Utilities.Sprites;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilites;
using AllaVex.Isometry;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects {
    public class MapObjectView : View, IPullableObject, IIsometryObject, ICloneable
    {
        /// <summary>
        /// Guards for SetInteractable, so components are initialized or disposed, and listeners
        /// added or removed, only once per change even when it is called repeatedly with the same
        /// value.
        /// </summary>
        private bool _isComponentsInitialized;
        private bool _isListenersAdded;
        private bool _isInteractable;

        /// <summary>
        /// Created on first use by the CacheMonobehavior property.
        /// </summary>
        private CacheMonobehavior _cacheMonobehavior;

        /// <summary>
        /// Exposed through IgnoreDepthSort; true only between a select and the matching deselect in
        /// OnSelectChanged.
        /// </summary>
        private bool _ignoreDepthSort;

        /// <summary>
        /// Added to the map's current maximum depth on select: with CurrentMaxDepth 40 the selected
        /// object gets Depth 50.
        /// </summary>
        private const int MaxDepthOffsetWhenMoving = 10;

        [SerializeField] public Id<IMapObjectType> ObjectTypeId;
        public int Level;

        public UnityEngine.Vector2 MapObjectPosition;
        public UnityEngine.Vector2 Dimentions;

        [Tooltip("If true, IsoSize gets CustomHeight otherwise Dimentions.x")]
        public bool UseCustomHeight;
        [Range(0, 10)] public float CustomHeight;

        public string SpriteName;

        public float Depth;

        /// <summary>
        /// Static, so each instance's Awake reloads them and all views share the clips loaded last.
        /// </summary>
        private static AudioClip _buildingUpgradeSound;
        private static AudioClip _buildingBuildSound;
        protected AudioClip _buildSound;

        /// <summary>
        /// Tap-scale tween state: -1 means idle, otherwise it counts completed halves of the
        /// ping-pong; see PlayScaleTap and StopScaleTap.
        /// </summary>
        private int _tweenScaleComplete = -1;

        /// <summary>
        /// Keyed by each component's concrete runtime type, so GetCachedComponent&lt;T&gt; finds a
        /// component only when T is exactly that type, not a base type or interface.
        /// </summary>
        protected Dictionary<Type, IMapObjectViewComponent> Components = new Dictionary<Type, IMapObjectViewComponent>();

        [Inject]
        public UserLevelUpSignal jUserLevelUpSignal { set; get; }
        [Inject]
        public IInjectionBinder Binder { get; set; }
        [Inject]
        public IConstructionController ConstructionController { get; set; }
        [Inject]
        public AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api.ICamera jCamera { set; get; }
        [Inject]
        public AllaVex.GameLogic.GameManager.Models.api.IGameManager jGameManager { get; set; }
        [Inject]
        public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings { set; get; }
        [Inject]
        public Assets.LanraRa.SoundManager.ISoundManager jSoundManager { get; set; }
        [Inject]
        public AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial.IHardTutorial jHardTutorial { get; set; }
        [Inject]
        public AllaVex.Engine.UI.IUIManager jUIManager { get; set; }
        [Inject]
        public AllaVex.Engine.UI.IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }
        [Inject]
        public IMapObjectsGenerator jMapObjectsGenerator { set; get; }
        [Inject]
        public Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api.IDebug jDebug { set; get; }
        [Inject]
        public IMapObjectDependencies jMapObjectDependencies { set; get; }
        [Inject]
        public IConstructionController jConstructionController { get; set; }
        [Inject]
        public IPlayerProfile jPlayerProfile { set; get; }
        [Inject]
        public AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches.IBuildingsUnlockData jBuildingsUnlockData { set; get; }
        [Inject]
        public AllaVex.GameLogic.ServerCommunication.Models.Api.IServerCommunicator jServerCommunicator { set; get; }
        [Inject]
        public AllaVex.GameLogic.ServerCommunication.Models.IServerTime jServerTime { set; get; }
        [Inject]
        public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { set; get; }
        [Inject]
        public AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals.SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { set; get; }
        [Inject]
        public AllaVex.GameLogic.Common.Controllers.Signals.SignalOnBuildingRepaired jSignalOnBuildingRepaired { set; get; }
        [Inject]
        public AllaVex.GameLogic.TutorialAndHintsSystem.Common.SignalOnFinishTutorial jSignalOnFinishTutorial { get; set; }
        [Inject]
        public AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial.SignalOnTutorialStepChanged jSignalOnTutorialStepChanged { get; set; }

        [Inject]
        public SignalOnMapObjectViewMoved SignalOnMapObjectViewMoved { set; get; }
        [Inject]
        public StartSpendedProductsAnimationSignal jStartSpendedProductsAnimationSignal { set; get; }

        public MapObjectSelect SelectComponent
        {
            get { return GetCachedComponent<MapObjectSelect>(); }
        }

        public MapObjectDrag DragComponent
        {
            get { return GetCachedComponent<MapObjectDrag>(); }
        }

        public MapObjectStaticAnimations StaticAnimationsComponent
        {
            get { return GetCachedComponent<MapObjectStaticAnimations>(); }
        }

        public MapObjectConstractAnimationsComponent ConstractAnimationsComponent
        {
            get { return GetCachedComponent<MapObjectConstractAnimationsComponent>(); }
        }
        
        public MapObjectSemiTransparentComponent SemiTransparentComponent
        {
            get { return GetCachedComponent<MapObjectSemiTransparentComponent>(); }
        }
        
        public MotionArrowsComponent MotionArrowsComponent
        {
            get { return GetCachedComponent<MotionArrowsComponent>(); }
        }

        public virtual MapObjectProgressBarComponent ProgressBarComponent
        {
            get { return GetCachedComponent<MapObjectProgressBarComponent>(); }
        }

        public MapObjectsVFXComponent VFXComponent
        {
            get { return GetCachedComponent<MapObjectsVFXComponent>(); }
        }
        
        public BuildingAttentionComponent AttentionComponent
        {
            get { return GetCachedComponent<BuildingAttentionComponent>(); }
        }
        
        /// <summary>
        /// Looked up by the exact type ColorHighlightComponent; null when the names list bound
        /// none.
        /// </summary>
        public virtual IHighlightComponent HighlightComponent
        {
            get { return GetCachedComponent<ColorHighlightComponent>(); }
        }
        
        public UpgradeAbilityComponent UpgradeAbilityComponent
        {
            get { return GetCachedComponent<UpgradeAbilityComponent>(); }
        }
        
        
        private static string BuildingUpgradeSoundName {
            get { return "building_upgrade_loop"; }
        }
        
        private static string BuildingBuildSoundName {
            get { return "building_construction"; }
        }

        public bool IsInteractable
        {
            get { return _isInteractable; }
        }
        
        /// <summary>
        /// Creates one CacheMonobehavior per view on first access; subclasses may override to
        /// supply another.
        /// </summary>
        public virtual CacheMonobehavior CacheMonobehavior {
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        #region Iisometry object methods and properies

        public Vector3 IsoPosition { get; protected set; }
        public Vector3 IsoSize { get; protected set; }
        public IsoBox IsoBox { get; protected set; }
        public IsoHexagon IsoHexagon { get; protected set; }
        /// <summary>
        /// Backed by the public Depth field, so setting either changes both.
        /// </summary>
        public float IsoDepth {
            get 
            {
                return Depth;
            }
            set 
            {
                Depth = value;
            }
        }
        public bool IsVisited { get; set; }
        public List<IIsometryObject> ObjectsBehind { get; private set; }


        /// <summary>
        /// True only while the object is selected, as set in OnSelectChanged.
        /// </summary>
        public virtual bool IgnoreDepthSort {
            get { return _ignoreDepthSort; }
        }

        #endregion
        #region Map object properties
        /// <summary>
        /// Falls back to an id of -1 before OnSettedOnMap has assigned a model.
        /// </summary>
        public Id<IMapObject> MapId
        {
            get
            {
                if (MapObjectModel != null) {
                    return MapObjectModel.MapID;
                }
                return (Id<IMapObject>)(-1L);
            }
        }

        public IMapObject MapObjectModel { get; protected set;}


        /// <summary>
        /// Resolved from the game manager by the model's sector on every access; null without a
        /// model.
        /// </summary>
        public AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api.ICityMap CityMap
        {
            get 
            {
                if (MapObjectModel != null) {
                    return jGameManager.GetMap(MapObjectModel.SectorId);
                }
                return null;
            }
        }
        #endregion

        public Material SharedMaterial { get; protected set; }

        public virtual bool IsMovable {
            get {
                return true;
            }
        }
        
        public virtual bool KeepConstructAnimation => false;

        #region Lifecycle

        /// <summary>
        /// Registration with the context comes first because the injected Binder and sound manager
        /// are used right after it.
        /// </summary>
        protected override void Awake() {
            if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, true, true);

            InjectComponents();

            _buildingBuildSound = jSoundManager.LoadSfx(BuildingBuildSoundName);
            _buildingUpgradeSound = jSoundManager.LoadSfx(BuildingUpgradeSoundName);


            // Created before UpdateIsometry so the isometry data is complete once Awake returns.
            ObjectsBehind = new List<IIsometryObject>();

            UpdateIsometry();
        }

        /// <summary>
        /// Binding names resolved by InjectComponents; subclasses override to add or drop
        /// components, and returning null skips injection entirely. Entries written as plain
        /// strings must match the binder's names exactly.
        /// </summary>
        protected virtual List<string> GetComponentsNames() {
            return new List<string> {
                nameof(SelectComponent),
                nameof(DragComponent),
                nameof(StaticAnimationsComponent),
                nameof(ConstractAnimationsComponent),
                "ObjectSemiTransparentComponent",
                nameof(MotionArrowsComponent),
                nameof(ProgressBarComponent),
                nameof(VFXComponent),
                "BuildingAttentionComponent",
                "ColorHighlightComponent",
                nameof(UpgradeAbilityComponent)
            };
        }

        /// <summary>
        /// Each name must resolve to a non-null instance, since GetType is called on it, and two
        /// names resolving to the same concrete type make Dictionary.Add throw.
        /// </summary>
        protected virtual void InjectComponents() {
            var names = GetComponentsNames();
            if (names == null) return;
            foreach (var name in names) {

                var component = Binder.GetInstance<IMapObjectViewComponent>(name);
                Components.Add(component.GetType(), component);
            }
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, when no component of exactly type
        /// T was injected.
        /// </summary>
        public T GetCachedComponent<T>() where T : IMapObjectViewComponent {
            IMapObjectViewComponent component;
            if (Components.TryGetValue(typeof(T), out component)) return (T)component;
            return default(T);
        }

        #endregion
        #region IPullableObject methods

        public IObjectsPull pullSource { get; set; }

        /// <summary>
        /// Unity's Instantiate on a component copies its whole GameObject and returns the copy's
        /// MapObjectView.
        /// </summary>
        public virtual object Clone() {
            return Instantiate ( this );
        }

        /// <summary>
        /// Turns the collider back on only; components and listeners stay off until
        /// SetInteractable(true) runs, for example through OnSettedOnMap.
        /// </summary>
        public virtual void OnPop() {
            var collider = CacheMonobehavior.GetCacheComponent<Collider>();
            if (collider != null) {
                collider.enabled = true;
            }
            CacheMonobehavior.CachedGameObject.SetActive(true);
        }

        /// <summary>
        /// In friend mode interactivity is left untouched, since OnSettedOnMap never enables it
        /// there.
        /// </summary>
        public virtual void OnPush() {
            if (!jGameManager.IsFriendMode) {
                SetInteractable(false);
            }

            CacheMonobehavior.CachedGameObject.SetActive(false);
        }

        #endregion

        public UnityEngine.UI.Button GetAttentionButton() {
            return AttentionComponent != null
                        && AttentionComponent.AttentionView != null
                        ? AttentionComponent.AttentionView.ShortPopup.GetComponent<UnityEngine.UI.Button>()
                        : null;
        }

        public GameObject GetAttentionGameObject() {
            return AttentionComponent != null && AttentionComponent.AttentionView != null
                    ? AttentionComponent.AttentionView.gameObject
                    : null;
        }

        /// <summary>
        /// Releases the attention view first, then either hands the view back to its pool or,
        /// without a pool, deactivates and destroys it.
        /// </summary>
        public virtual void FreeObject() {
            if(AttentionComponent != null) AttentionComponent.FreeView(true);
            if (pullSource != null) {
                pullSource.PushInstance(this);
            } else {
                OnPush();
                DestroyObject();
            }
        }
        
        public virtual void DestroyObject() {
            Destroy(gameObject);
        }

        #region Subscribing to signals
        /// <summary>
        /// AddOnce drops the handler after its first dispatch, so the spent-products animation runs
        /// at most once per AddListeners call.
        /// </summary>
        protected virtual void AddListeners() {
            var buildingObject = MapObjectModel as IMapBuilding;
            if (buildingObject != null)  buildingObject.EventOnMapObjectBuildStarted.AddOnce(OnMapObjectBuildStart);
        }

        /// <summary>
        /// Converts the view's world position to screen space with the main camera so the animation
        /// starts at the building; objects without a product price do nothing.
        /// </summary>
        private void OnMapObjectBuildStart(IMapObject mapObject)
        {
            var objectWithPrice = mapObject as AllaVex.GameLogic.BuildingSystem.MapObjects.IObjectWithPrice;
            if(objectWithPrice != null && objectWithPrice.Price.IsNeedProducts)
                jStartSpendedProductsAnimationSignal.Dispatch(Camera.main.WorldToScreenPoint(this.transform.position), objectWithPrice.Price.ProductsPrice);
        }

        protected virtual void RemoveListeners() {
        }
        #endregion



        /// <summary>
        /// Each component may be absent when the names list omits it, and the IsInitilized check
        /// keeps a component from being initialized twice. Only the select component also gets a
        /// handler, wiring selection changes to OnSelectChanged.
        /// </summary>
        protected virtual void InitializeComponents() {
            if (SelectComponent != null && !SelectComponent.IsInitilized) {
                SelectComponent.InitializeComponent(this);
                SelectComponent.SignalOnSelectChanged.AddListener(OnSelectChanged);
            }

            if (DragComponent != null && !DragComponent.IsInitilized) {
                DragComponent.InitializeComponent(this);
            }

            if (StaticAnimationsComponent != null && !StaticAnimationsComponent.IsInitilized) {
                StaticAnimationsComponent.InitializeComponent(this);
            }
            
            if (ConstractAnimationsComponent != null && !ConstractAnimationsComponent.IsInitilized) {
                ConstractAnimationsComponent.InitializeComponent(this);
            }
            
            if (SemiTransparentComponent != null && !SemiTransparentComponent.IsInitilized) {
                SemiTransparentComponent.InitializeComponent(this);
            }
            
            if (MotionArrowsComponent != null && !MotionArrowsComponent.IsInitilized) {
                MotionArrowsComponent.InitializeComponent(this);
            }
            
            if (ProgressBarComponent != null && !ProgressBarComponent.IsInitilized) {
                ProgressBarComponent.InitializeComponent(this);
            }
            
            if (VFXComponent != null && !VFXComponent.IsInitilized) {
                VFXComponent.InitializeComponent(this);
            }
            
            if (AttentionComponent != null && !AttentionComponent.IsInitilized) {
                AttentionComponent.InitializeComponent(this);
            }
            
            if (HighlightComponent != null && !HighlightComponent.IsInitilized) {
                HighlightComponent.InitializeComponent(this);
            }
            
            if (UpgradeAbilityComponent != null && !UpgradeAbilityComponent.IsInitilized) {
                UpgradeAbilityComponent.InitializeComponent(this);
            }
        }

        /// <summary>
        /// Called from SetInteractable(false) only after InitializeComponents has run, and disposes
        /// every component that is present.
        /// </summary>
        protected virtual void DisposeComponents() {
            if (SelectComponent != null) {
                SelectComponent.DisposeComponent();
            }

            if (DragComponent != null) {
                DragComponent.DisposeComponent();
            }

            if (StaticAnimationsComponent != null) {
                StaticAnimationsComponent.DisposeComponent();
            }
            
            if (ConstractAnimationsComponent != null) {
                ConstractAnimationsComponent.DisposeComponent();
            }
            
            if (SemiTransparentComponent != null) {
                SemiTransparentComponent.DisposeComponent();
            }
            
            if (MotionArrowsComponent != null) {
                MotionArrowsComponent.DisposeComponent();
            }
            
            if (ProgressBarComponent != null) {
                ProgressBarComponent.DisposeComponent();
            }
            
            if (VFXComponent != null) {
                VFXComponent.DisposeComponent();
            }
            
            if (AttentionComponent != null) {
                AttentionComponent.DisposeComponent();
            }
            
            if (HighlightComponent != null) {
                HighlightComponent.DisposeComponent();
            }
            
            if (UpgradeAbilityComponent != null) {
                UpgradeAbilityComponent.DisposeComponent();
            }
        }

        public virtual void OnMapObjectViewTap() {
            PlayScaleTap();
        }

        /// <summary>
        /// Does nothing while jConstructionController.IsCurrentlySelectObject is true, while the
        /// tutorial does not approve a panel for this object, or while a tap tween is already
        /// running (_tweenScaleComplete &gt;= 0).
        /// </summary>
        protected void PlayScaleTap() {
            if (jConstructionController.IsCurrentlySelectObject || !jHardTutorial.IsPanelShowApprovedByTutorial(this) || _tweenScaleComplete >= 0) return;
            // Marks the tween as running; StopScaleTap counts its completions from here.
            _tweenScaleComplete = 0;
            iTween.ScaleTo(CacheMonobehavior.CachedGameObject,
                iTween.Hash("name", "TweenTapScale", "scale", new Vector3(1.07f, 1.07f, 1.07f), "time", 0.1f, "LoopType",
                            "pingPong ", "oncomplete", "StopScaleTap", "easetype", "linear"));
        }

        /// <summary>
        /// Called by iTween's oncomplete: from 0 the first call gives 1 and lets the tween go on,
        /// the second gives 2, stops the tween by name and resets to -1 so a new tap can start.
        /// </summary>
        protected void StopScaleTap() {
            _tweenScaleComplete++;
            if (_tweenScaleComplete > 1) {
                iTween.StopByName("TweenTapScale");
                _tweenScaleComplete = -1;
            }
        }

        /// <summary>
        /// Keeps x and z as the map position and drops y, then recomputes the iso data.
        /// </summary>
        public virtual void SetPosition(Vector3 position) {
            MapObjectPosition = new Vector2(position.x, position.z);
            UpdateIsometry();
        }

        #region IIsometryObject implementation

        /// <summary>
        /// Follows the tooltip: with Dimentions (2, 3) and UseCustomHeight false the extra size
        /// component is 2; with it true, CustomHeight is passed instead.
        /// </summary>
        protected virtual void UpdateIsometry() {
            IsoPosition = MapObjectPosition.ToVector3(0);

            if (UseCustomHeight) {
                IsoSize = Dimentions.ToVector3(CustomHeight);
            } else {
                IsoSize = Dimentions.ToVector3(Dimentions.x);
            }

            IsoBox = new IsoBox(IsoPosition, IsoSize);
            IsoHexagon = new IsoHexagon(IsoPosition, IsoSize);
        }

        /// <summary>
        /// Places the transform from Depth and the camera angle: with Depth 3 the target height is
        /// 5, and x and z are both moved back by the offset MapObjectGeometry computes for that
        /// height and angle.
        /// </summary>
        public virtual void SortObject() {
            var desiredDepth = Depth + 2;
            var resultPosition = new Vector3(MapObjectPosition.x, 0, MapObjectPosition.y);

            float heightOffset = AllaVex.GameLogic.Utilities.MapObjectGeometry.GetHeightOffset(desiredDepth, jCamera.AngleDereees);

            resultPosition.x -= heightOffset;
            resultPosition.z -= heightOffset;
            resultPosition.y = desiredDepth;
            // Tilts by the camera angle and turns 45 degrees about the vertical axis to face the
            // isometric camera.
            Vector3 rotationEuler = new Vector3(jCamera.AngleDereees, 45, 0);
            CacheMonobehavior.CachedTransform.rotation = Quaternion.Euler(rotationEuler);
            CacheMonobehavior.CachedTransform.localPosition = resultPosition;
        }
        #endregion

        /// <summary>
        /// Needs MapObjectModel, since the map view is found by its sector. On select the object is
        /// drawn above all others; on deselect the whole map is re-sorted so it gets a normal depth
        /// again.
        /// </summary>
        protected virtual void OnSelectChanged(bool isActive) {
            var map = jGameManager.GetMapView(MapObjectModel.SectorId);
            if ( isActive ) {
                _ignoreDepthSort = true;
                Depth = map.CurrentMaxDepth + MaxDepthOffsetWhenMoving;
                SortObject();
            } else {
                _ignoreDepthSort = false;
                map.SortDepthObjects();
            }
        }
        
        /// <summary>
        /// Nothing is set up without a SpriteName.
        /// </summary>
        protected virtual void SetMapObjectGraphics() {
            if (string.IsNullOrEmpty(SpriteName)) {
                return;
            }
            var render = CacheMonobehavior.GetCacheComponent<CustomSpriteRender>();
            if (render == null) {
                SharedMaterial = CacheMonobehavior.CachedRender.sharedMaterial; // no sprite: its renderer's own material is the one the highlights restore
                return;
            }

            var spriteAtlasName = SpriteName;
            // A missing atlas switches to the model's default sprite name for the mesh and to the
            // default material instead of the atlas material.
            var spriteAtlas = jMapObjectDependencies.GetSpriteAtlas(spriteAtlasName);

            bool isDefaultSprite = spriteAtlas == null;
            if (isDefaultSprite) {
                spriteAtlasName = jMapObjectDependencies.GetDefaultSpriteName(MapObjectModel);
            }

            var spriteMesh = jMapObjectDependencies.GetSpriteMesh(spriteAtlasName);

            var shader = jGlobalMapObjectViewSettings.DefaultShader;
            var material = isDefaultSprite
                    ? jMapObjectDependencies.GetDefaultMaterial()
                    : jMapObjectDependencies.GetSharedAtlasMaterial(spriteAtlasName, shader);
            // Set on the material itself, which is shared, so the bias reaches every object using
            // that material.
            material.SetFloat("_MainTexBias", jGlobalMapObjectViewSettings.MipMapBias);
            SharedMaterial = material;

            CacheMonobehavior.CachedRender.sharedMaterial = material;
            render.isSharedMaterial = true;
            render.CustomMaterial = material;
            render.SetSpriteWithCustomMesh(spriteAtlas, spriteMesh);
            SharedMaterial = CacheMonobehavior.CachedRender.sharedMaterial;

            // Gives the collider the sprite's mesh so hits match the drawn shape.
            MeshCollider meshCollider = CacheMonobehavior.GetCacheComponent<MeshCollider>();
            if (meshCollider != null) {
                meshCollider.sharedMesh = spriteMesh;
            }
        }

        /// <summary>
        /// A CustomUiIconComponent on the same GameObject overrides the sprite name used for UI
        /// icons.
        /// </summary>
        public virtual string GetUiTextureName() {
            var textureComponent = GetComponent<CustomUiIconComponent>();
            return textureComponent != null ? textureComponent.SpriteName : SpriteName;
        }

        public void StopSound() {
            if(_buildSound != null)
                jSoundManager.StopSfx(_buildSound);
        }

        /// <summary>
        /// Null once constructed; otherwise the upgrade loop for any level other than 0, and the
        /// build sound at level 0. Example: an unbuilt level-0 object gets the construction sound.
        /// </summary>
        protected AudioClip GetCurrentSFX()
        {
            return MapObjectModel.IsConstructed
                ? null
                : MapObjectModel.Level != 0
                    ? _buildingUpgradeSound
                    : _buildingBuildSound;
        }
        
        /// <summary>
        /// Enabling initializes components before adding listeners, and disabling reverses that
        /// order, removing listeners before disposing components.
        /// </summary>
        public void SetInteractable(bool isEnabled) {
            _isInteractable = isEnabled;
            var collider = CacheMonobehavior.GetCacheComponent<Collider>();
            if (collider != null) {
                collider.enabled = isEnabled;
            }

            if (isEnabled) {
                if (!_isComponentsInitialized) {
                    InitializeComponents();
                    _isComponentsInitialized = true;
                }
                if (!_isListenersAdded) {
                    AddListeners();
                    _isListenersAdded = true;
                }

            } else {
                if (_isListenersAdded) {
                    RemoveListeners();
                    _isListenersAdded = false;
                }

                if (_isComponentsInitialized) {
                    DisposeComponents();
                    _isComponentsInitialized = false;
                }
            }

        }

        /// <summary>
        /// The model is stored first because the graphics fallback, CityMap and listeners all read
        /// it. Graphics are built only if the view has a renderer, and in friend mode the view
        /// stays non-interactive.
        /// </summary>
        public virtual void OnSettedOnMap(IMapObject model) {
            MapObjectModel = model;
            if (CacheMonobehavior.CachedRender != null) {
                SetMapObjectGraphics();
            }

            if (jGameManager.IsFriendMode) {
                return;
            }

            SetInteractable(true);
        }

        /// <summary>
        /// Broadcasts this view to SignalOnMapObjectViewMoved listeners.
        /// </summary>
        public virtual void OnMoved() {
            SignalOnMapObjectViewMoved.Dispatch(this);
        }

        /// <summary>
        /// Does nothing when no motion arrows component was injected.
        /// </summary>
        protected void StopScale()
        {
            if (MotionArrowsComponent != null) {
                MotionArrowsComponent.StopScale();
            }
        }
    }
}
