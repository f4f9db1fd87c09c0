/*
 * Turns a locked map sub-sector into a world-space lock overlay that can be tapped to unlock it.
 * SetTarget binds the overlay to a LockedSubSectorView, sets the sector's material and subscribes
 * to its tap signal. A tap passes through OnSectorTapCallback and OnLockClick. If the sector can
 * be unlocked, a price popup is shown and then a server request is sent. On success the price is
 * charged, the sector is removed from the city model and the map view, and the shared unlock
 * signal is dispatched. Instances are pooled, and OnPush and OnPop reset and revive them between
 * targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.Engine.UI.UIAnimations;
using strange.extensions.signal.impl;
using UnityEngine;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{   
    [RequireComponent(typeof(SubSectorLooker))]
    public class SubSectorUI : strange.extensions.mediation.impl.View, IPullableObject, ICloneable
    {
        /// <summary>
        /// Created lazily by the property below, so component lookups such as SubSectorLooker are
        /// cached on first use.
        /// </summary>
        private CacheMonobehavior _cacheMonobehavior;

        public CacheMonobehavior CacheMonobehavior
        {
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        [SerializeField]
        private Button _unavailobleButton;

        [SerializeField]
        private TooltipSettings _hintPrefub;

        [SerializeField]
        private Transform _hintHolder;

        [SerializeField]
        private Image _lockedTexture;

        [SerializeField]
        private Text _priceLabel;

        [SerializeField]
        private Image _priceImage;

        [SerializeField]
        private Sprite _softPriceIcon;

        [SerializeField]
        private Sprite _hardPriceIcon;

        [SerializeField]
        private Material _lockedSectorMaterial;

        [SerializeField]
        private Material _readySectorMaterial;

        [SerializeField]
        protected LoadingIconView _loadingIconView;

        /// <summary>
        /// The sector this overlay currently serves; it is null while the instance sits in the
        /// pool.
        /// </summary>
        private LockedSubSectorView _target;

        /// <summary>
        /// Set once the player confirms the popup and cleared when the server reply has been
        /// handled, so taps are ignored meanwhile.
        /// </summary>
        private bool _isWaitForUnlock;
        /// <summary>
        /// Tracks the global preloader via the show and hide signals; while it is true the unlock
        /// popup is not opened.
        /// </summary>
        private bool _isPreloadActive;
        
        private SubSectorUnlockEffect _unlockEffect;

        #region DependencyInjection

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }
        [Inject]
        public IConstructionController jConstructionController { get; set; }
        [Inject]
        public SignalOnSubSectorUnlocked jSignalOnSubSectorUnlocked { get; set; }
        [Inject]       
        public IPopupManager jPopupManager { get; set; }
        [Inject]
        public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }
        [Inject]
        public ShowPreloaderSignal jShowPreloaderSignal { get; set; }
        [Inject]
        public HidePreloaderSignal jHidePreloaderSignal { get; set; }
        [Inject]
        public IGameManager GameManager { get; set; }
        #endregion



        [PostConstruct]
        public void PostConstruct()
        {           
            // Every live instance hears each unlock, so each one re-checks IsCanUnlock for its own
            // target and swaps between the ready and locked materials.
            jSignalOnSubSectorUnlocked.AddListener(() =>
            {
                if (_target != null)
                {
                    _target.Mesh.GetComponent<Renderer>().material = _target.SubSector.IsCanUnlock ? _readySectorMaterial : _lockedSectorMaterial;
                }
            });     
            
            jShowPreloaderSignal.AddListener(OnShowPreloaderSignal);            
            jHidePreloaderSignal.AddListener(OnHidePreloaderSignal); 
        }
        
        private void OnShowPreloaderSignal(LoaderPanelType loaderPanelType)
        {
            _isPreloadActive = true;
        }
        
        private void OnHidePreloaderSignal()
        {
            _isPreloadActive = false;
        }

        /// <summary>
        /// Points the looker at the target and sizes the lock image from the sector's dimensions,
        /// so it must be called before any tap is handled.
        /// </summary>
        public void SetTarget(LockedSubSectorView target)
        {
            var looker = CacheMonobehavior.GetCacheComponent<SubSectorLooker>();
            looker.Target  = target;
            looker.enabled = true;
            _target        = target;
            _target.Mesh.GetComponent<Renderer>().material = _target.SubSector.IsCanUnlock ? _readySectorMaterial : _lockedSectorMaterial;

            RectTransform lockTextureRect = _lockedTexture.transform as RectTransform;
            // Width comes from Dimention.y and height from Dimention.x, each scaled by 100; a
            // Dimention of (2, 3) gives a sizeDelta of (300, 200).
            lockTextureRect.sizeDelta = new Vector2(_target.Dimention.y * 100f, _target.Dimention.x * 100f);
            // A 90 degree turn about X lays the image flat on the ground, and the 45 degree turn
            // aligns it with the map's diagonal axes.
            lockTextureRect.rotation  = Quaternion.Euler(new Vector3(90f, 45f, 0f));

            // Removing before adding keeps a single subscription when SetTarget is called again
            // with the same view.
            target.OnSectorTapSignal.RemoveListener(OnSectorTapCallback);
            target.OnSectorTapSignal.AddListener(OnSectorTapCallback);
            
            _unavailobleButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Taps are dropped while an object is selected, while road building mode is on, or while
        /// an unlock is pending. Only an active tap on a bound target goes on to OnLockClick.
        /// </summary>
        private void OnSectorTapCallback(bool isActive)
        {
            if (jConstructionController == null)
            {
                return;
            }
            
            if (jConstructionController.IsCurrentlySelectObject || jConstructionController.IsRoadBuildingMode)
            {
                return;
            }

            if (_isWaitForUnlock)
            {
                return;
            }
            
            _loadingIconView.Hide();
                
            if (isActive && _target != null)
            {
                OnLockClick();
            }
        }

        /// <summary>
        /// Sectors that cannot be unlocked yet get a fresh tooltip instance under _hintHolder on
        /// every tap, and Init is called on it.
        /// </summary>
        public void OnLockClick()
        {            
            if (_target.SubSector.IsCanUnlock)
            {
                OnUnlockButtonClick();
            }
            else
            {
                var messageTransform = Instantiate(_hintPrefub.gameObject).transform;
                messageTransform.SetParent(_hintHolder);
                var tooltip = messageTransform.GetComponent<TooltipSettings>();
                tooltip.Init();
            }
        }

        private void OnUnlockButtonClick()
        {
            if (_isPreloadActive)
            {
                return;
            }

            // The popup shows the sector price. Any result other than Ok leaves the state
            // unchanged.
            jPopupManager.Show(new UnlockAreaPopupSettings(_target.SubSector.Price), (res) =>
            {
                if (res != PopupResult.Ok) return;
                
                _isWaitForUnlock = true;
                _loadingIconView.Show();          
                // The button is hidden while the request is in flight and shown again if the
                // server reports failure.
                _unavailobleButton.gameObject.SetActive(false);
                jServerCommunicator.UnlockSubSector(jPlayerProfile.UserCity.Id, _target.SubSector.Id, (result) =>
                {
                    if (!result)
                    {
                        _isWaitForUnlock = false;
                        _loadingIconView.Hide();
                        _unavailobleButton.gameObject.SetActive(true);
                        return;
                    }

                    ShowDustEffect();
                    // The price is deducted locally only after the server confirms the unlock.
                    jPlayerProfile.PlayerResources.BuyItem(_target.SubSector.Price);

					// Only the first city map whose locked list holds this sector id is updated.
					// It is removed from the model and the list is re-ordered, then the map view
					// drops the sector and listeners are notified.
					foreach (var cityMap in jPlayerProfile.UserCity.CityMaps)
					{
						var unlockedSubsector = cityMap.SubSectors.LockedSectors.FirstOrDefault(s => s.SubSector.Id == _target.SubSector.Id);

						if (unlockedSubsector != null)
						{
							cityMap.SubSectors.LockedSectors.Remove(unlockedSubsector);                    
							cityMap.SubSectors.OrderSubSectors(cityMap);

							CityMapView cityMapView = GameManager.GetMapView(cityMap.BusinessSectorId);
							cityMapView.RemoveLockedSector(unlockedSubsector.SubSector);

							_isWaitForUnlock = false;
							_loadingIconView.Hide();
							jSignalOnSubSectorUnlocked.Dispatch();
							break;
						}
					}
                });
            });
        }

        /// <summary>
        /// The effect instance is fetched from the world-space canvas once and reused for later
        /// unlocks. If none is returned, no effect plays.
        /// </summary>
        private void ShowDustEffect()
        {
            if (_unlockEffect == null)
            {
                _unlockEffect = jWorldSpaceCanvas.GetSubSectorUnlockItem();
            }

            if (_unlockEffect != null)
            {
                _unlockEffect.SetTarget(_target);
                _unlockEffect.Play();
            }
        }

        /// <summary>
        /// Used by the pool to make new instances by cloning this one.
        /// </summary>
        public object Clone()
        {
            return Instantiate(this);
        }

        public IObjectsPull pullSource { get; set; }

        public void OnPop()
        {
            gameObject.SetActive(true);
            this.enabled = true;
        }

        /// <summary>
        /// Clears the target and disables the looker and the button, so a pooled instance does not
        /// keep following its previous sector.
        /// </summary>
        public void OnPush()
        {
            _unavailobleButton.gameObject.SetActive(false);
            this.enabled = false;
            var looker = CacheMonobehavior.GetCacheComponent<SubSectorLooker>();
            looker.Target = null;
            looker.enabled = false;
            _target = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns the instance to its pool. If pullSource is unset, nothing happens.
        /// </summary>
        public void FreeObject()
        {
            if (this.pullSource != null) this.pullSource.PushInstance(this);
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }
    }
}
