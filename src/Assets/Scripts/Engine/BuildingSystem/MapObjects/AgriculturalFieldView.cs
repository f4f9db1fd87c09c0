/*
 * Shows an agricultural field's crop stage on the map by displaying the one FieldSateView that
 * matches the field's current state. Three things drive it: a global growing-state signal filtered
 * by map id, and the model's harvest-started and growing-started events. OnSettedOnMap caches the
 * model, shows domes or arms the ready animation, then draws the initial state. SetFieldSate is
 * the single drawing path and is gated by transparent mode and by a flag that only HarvestCrop
 * raises to clear a ready field. Semi-transparent mode hides every stage view, and leaving it
 * redraws from the model's state.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.BuildingSystem.MapObjects.AgroField;
using UnityEngine;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using IAgriculturalField = AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields.IAgriculturalField;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    public class AgriculturalFieldView : MapObjectView
    {
        [SerializeField]
        private FieldSateView[] fields;

        [SerializeField] private AnimationClip _startGrowingClip;
        [SerializeField] private AnimationClip _plantReadyAnimation;

        /// <summary>
        /// This class only ever activates these, and only when the field is placed while growing
        /// time remains.
        /// </summary>
        [SerializeField] private List<GameObject> _domeObjects;

        /// <summary>
        /// Cached in OnSettedOnMap; HarvestCrop and the non-empty branch of SetFieldSate read it,
        /// so they rely on placement having happened first.
        /// </summary>
        private IAgriculturalField _currentModel;
        /// <summary>
        /// Last state accepted by SetFieldSate; it is compared there to block an unwanted Progress3
        /// to Empty change.
        /// </summary>
        private AgriculturalFieldState _currentState;
        private bool _isTransparentMode;
        /// <summary>
        /// True only for the duration of HarvestCrop's own SetFieldSate call.
        /// </summary>
        private bool _isCanShowCroppedField;
        /// <summary>
        /// Decides whether reaching Progress3 plays the plant-ready clip.
        /// </summary>
        private bool _isShowPlantReadyAnimation;

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public OnChangeGrowingState jOnChangeGrowingState { get; set; }

        [Inject]
        public StartUIObjectOverlayAnimationSignal jStartUIObjectOverlayAnimationSignal { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }

        protected override void Start()
        {
            base.Start();
            SetAnimationsRenderQueue();
        }
        protected override void AddListeners()
        {
            base.AddListeners();
            jOnChangeGrowingState.AddListener(SetFieldSate);
            // MapObjectModel must implement IAgriculturalField, or this cast throws
            // InvalidCastException.
            IAgriculturalField currentField = (IAgriculturalField)MapObjectModel;
            currentField.OnHarvestStarted.AddListener(HarvestCrop);
            currentField.OnGrowingStart.AddListener(OnStartGrowing);
        }
       
      

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            jOnChangeGrowingState.RemoveListener(SetFieldSate);
            IAgriculturalField currentField = (IAgriculturalField)MapObjectModel;
            currentField.OnHarvestStarted.RemoveListener(HarvestCrop);
            currentField.OnGrowingStart.RemoveListener(OnStartGrowing);
        }

        protected override List<string> GetComponentsNames()
        {
            List<string> components = base.GetComponentsNames();
            // The base list minus "VFXComponent", so this view is built without that component.
            components.Remove("VFXComponent");

            return components;
        }

        public override void OnSettedOnMap(IMapObject model)
        {
            base.OnSettedOnMap(model);
            
            _currentModel = (IAgriculturalField)MapObjectModel;
            // With time left, the domes are shown and the ready flag is left as it is. With no
            // time left, the flag is true unless the field is already at Progress3, so a field
            // placed already ripe draws without replaying the ready clip.
            if (_currentModel.GrowingTimeLeft > 0)
            {
                for (int i = 0; i < _domeObjects.Count; i++)
                {
                    _domeObjects[i].SetActive(true);
                }
            }
            else
            {
                _isShowPlantReadyAnimation = _currentModel.CurrentState != AgriculturalFieldState.Progress3 ? true : false;
            }
           
                SetFieldSate(MapId, _currentModel.CurrentState);
        }

        private void OnStartGrowing()
        {
            CacheMonobehavior.GetCacheComponent<Animation>().clip = _startGrowingClip;
            CacheMonobehavior.GetCacheComponent<Animation>().Play();
            _isShowPlantReadyAnimation = true;
        }

        public void OnStartGrowingAnimationEnd()
        {
            SetFieldSate(MapId, _currentState);
        }

        public void OnPlantReadyAnimationEnd()
        {
            _isShowPlantReadyAnimation = true;
        }

        protected void SetAnimationsRenderQueue()
        {
        }

        private void ClearField()
        {
            for (int i = 0, l = fields.Length; i < l; i++)
            {
                FieldSateView t = fields[i];
                t.Hide();
            }
        }

        public void SetFieldSate(Id<IMapObject> id, AgriculturalFieldState state)
        {
            // The growing-state signal reaches every field, so only the view whose MapId matches
            // reacts.
            if ((Id<IMapObject>)MapId != (Id<IMapObject>)id)
            {
                return;
            }

            if (_isTransparentMode)
            {
                return;
            }
            // A ready crop stays visible when the state drops to Empty. For example, Progress3
            // followed by Empty is ignored unless HarvestCrop has raised _isCanShowCroppedField.
            if (_currentState == AgriculturalFieldState.Progress3 && state == AgriculturalFieldState.Empty && !_isCanShowCroppedField)
            {
                return;
            }
            
            // Clearing first keeps at most one stage view visible.
            ClearField();
            _currentState = state;
            // An empty field leaves every view hidden and skips the sprite lookup.
            if (_currentState == AgriculturalFieldState.Empty)
            {
                return;
            }
            FieldSateView fieldSateView = fields.FirstOrDefault(v => v.State == state);
            if (fieldSateView != null)
            {
                Sprite sprite = jProductTextureContainer.GetProductSprite(_currentModel.CurrentGrowingPlant.OutcomingProducts);
                fieldSateView.ShowState(_currentModel.CurrentGrowingPlant.OutcomingProducts,sprite);
            }

            // This runs even when no view matched the state, so the ready clip can play on its
            // own.
            if ((_currentState == AgriculturalFieldState.Progress3) && _isShowPlantReadyAnimation)
            {
                CacheMonobehavior.GetCacheComponent<Animation>().clip = _plantReadyAnimation ; 
                CacheMonobehavior.GetCacheComponent<Animation>().Play();
            }
           
        }

        public void HarvestCrop()
        {
            Id<Product> products = _currentModel.CurrentGrowingPlant.OutcomingProducts;
            int count = _currentModel.CurrentGrowingPlant.Amount;
            // Experience is the product's per-unit ExperienceUp times the crop amount; for
            // example, 5 per unit and an amount of 3 gives 15.
            int experience = jProductsData.GetProduct(products).ExperienceUp * count;
            Sprite productSprite = jProductTextureContainer.GetProductSprite(products);

            // Two fly-away overlays start at the field: one to the warehouse with the product
            // sprite and count, and one to experience with no sprite.
            jStartUIObjectOverlayAnimationSignal.Dispatch(transform.position, FlyDestinationType.Warehouse, productSprite, count.ToString());
            jStartUIObjectOverlayAnimationSignal.Dispatch(transform.position, FlyDestinationType.Experience, null, experience.ToString());

            // The flag brackets the call so the Progress3 to Empty guard lets the harvest clear
            // the field, and it is reset right after.
            _isCanShowCroppedField = true;
            SetFieldSate(((IMapObject)_currentModel).MapID, AgriculturalFieldState.Empty);
            _isCanShowCroppedField = false;
        }

        protected override void InitializeComponents()
        {
            base.InitializeComponents();
            // The transparency listener is attached only if the component exists and is already
            // initialized here; otherwise transparent mode never turns on.
            if(SemiTransparentComponent != null && SemiTransparentComponent.IsInitilized)
            {
                SemiTransparentComponent.SignalOnSemiTransparentChanged.AddListener(OnSemiTransparentChanged);
            }
        }

        private void OnSemiTransparentChanged(MapObjectView sender, bool isActivated)
        {
            // While this is true, SetFieldSate returns early, so turning it off must redraw from
            // the model's state.
            _isTransparentMode = isActivated;
            if (_isTransparentMode)
            {
                ClearField();
            }
            else
            {
                SetFieldSate(MapId, _currentModel.CurrentState);
            }
        }
    }
}
