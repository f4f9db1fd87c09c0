namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    using System;
    using Assets.LanraRa.Utilities;
    using Assets.LanraRa.UtilitesEngine;
    using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using GameLogic.BuildingSystem.City.Models.Api;
    using GameLogic.BuildingSystem.CityCamera.Models.Api;
    using GameLogic.BuildingSystem.MapObjects.Models.api;
    using GameLogic.GameManager.Models.api;
    using GameLogic.TutorialAndHintsSystem.Common;
    using GameLogic.TutorialAndHintsSystem.HardTutorial;
    using UnityEngine;

    /// <summary>
    /// Base for one tutorial step: highlight target, camera target, replica and completion
    /// callbacks. Activate shows the step and DoCompleteAction finishes it once.
    /// </summary>
    public abstract class TutorialAction
    {
        /// <summary>
        /// Lock swipe to reset camera.
        /// </summary>
        public bool IsNeedToLockSwipe;

   
        #region CallBacks

        /// <summary>
        /// View this object fo action.
        /// Needed to set camera correct.
        /// </summary>
        public MapObjectView MapObjectView { get; set; }

        public void SetDependencyWithAction(Func<bool> funcToDepend)
        {
            ParentFunc = funcToDepend;
        }

        /// <summary>
        /// Check is need activated, and try to make this
        /// </summary>
        /// <returns>Is Action Was Complited befor only view activation</returns>
        public virtual bool PreActivateIsCompletedCheck()
        {
            // ParentFunc lets another condition mark this step as already done before it is shown.
            if (ParentFunc != null && ParentFunc())
            {
                return true;
            }
        
            return false;
        }

        public Action OnActivate;
        public Action OnComplete;
        public Action OnActivateCompleted;

        #endregion

        #region Injects

        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public ICamera jGameCamera { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public ITimerManager jTimerManager { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public ITutorialViewSharedControls jTutorialViewSharedControls { get; set; }
        #endregion

        #region Camera Setting

        /// <summary>
        /// Target position of camera.
        /// </summary>
        public Vector2F TargetCameraPos { get; private set; }

        /// <summary>
        /// Target camera zoom.
        /// 0-1
        /// </summary>
        public float TargetCameraZoomNormalized { get; private set; }

        /// <summary>
        /// Camera moving speed.
        /// </summary>
        public float TargetCameraSpeed { get; private set; }

        #endregion

        /// <summary>
        /// Business sector of the action's map objects.
        /// </summary>
        public BusinessSectorsTypes SectorID { get; set; }

        public bool NeedDisableBuildingsColliders { get; set; }
        public MapObjectView PermittedColliderBuilding { get; set; }
        protected TutorialLookAtController CurrentTutorialLookAtController;

        /// <summary>
        /// Replica will be shoving. 
        /// </summary>
        public bool IsReplicEnable { get; private set; }

        /// <summary>
        /// Action Need to show replica.
        /// </summary>
        public bool HasReplicDarkness { get; private set; }

        /// <summary>
        /// Replica text.
        /// </summary>
        public string ReplicText { get; private set; }

        /// <summary>
        /// Is action complete.
        /// </summary>
        public bool IsCompleted { get; private set; }

        /// <summary>
        /// Veil params are way to show highlight object.
        /// </summary>
        public VeilParams VeilParams { get; set; }

        public ReplicCharacter CharacterToShow { get; private set; }

        public ReplicPosition ReplicPosition { get; private set; }

        public CharacterExpression CharacterExpression { get; private set; }

        /// <summary>
        /// Highlight this object.
        /// </summary>
        protected GameObject ObjectToHighlight;
    
        /// <summary>
        /// Needed so many time to get specific object.
        /// Use if to get object is needed some time for create.
        /// </summary>
        protected Func<GameObject> GetObjectToHighlight;


        public bool IsCameraSet { get; private set;}

        /// <summary>
        /// The functions is manage binding patern.
        /// This object is binded by other action.
        /// </summary>
        public TutorialViewBase ParentView;

        protected Func<bool> ParentFunc;

        /// <summary>
        /// If true, all is map blocked.
        /// </summary>
        private bool _blockOtherElements;

        /// <summary>
        /// TimerObject
        /// </summary>
        private ITimer _callFuncTimer;
        
        /// <summary>
        /// Is Needed to add collider to this object in TutorialLookAtController.
        /// </summary>
        public bool IsLookerCollidersActive = true;

        public TutorialAction()
        {
            // -1 marks that no speed was set. SetCamera replaces it.
            TargetCameraSpeed = -1f;
        }

        /// <summary>
        /// Set camera by data.
        /// </summary>
        public void SetCamera(Vector2F newCameraPos, float newCameraZoomNormalized = 0.1f, float speed = 2f)
        {
            TargetCameraPos = newCameraPos;
            TargetCameraSpeed = speed;
            TargetCameraZoomNormalized = newCameraZoomNormalized;
            IsCameraSet = true;
        }

        /// <summary>
        /// These are shared by all actions. A step without its own camera reuses the last camera
        /// target while the tutorial is not completed.
        /// </summary>
        private static Vector2F _lastTargetCameraPos = Vector2F.zero;
        private static float _lastTargetCameraZoomNormalized = 0.1f;

        /// <summary>
        /// Set highlight object data.
        /// </summary>
        /// <param name="objectToHighlight">Object to highlight.</param>
        /// <param name="blockOtherElements">Is map blocking.</param>
        /// <param name="veilParams">Params to show hightlight</param>
        /// <param name="getObjectToHighlight">The delegate to get object every time interval.</param>
        public void SetHighlight(GameObject objectToHighlight, bool blockOtherElements = true, VeilParams veilParams = null, Func<GameObject> getObjectToHighlight = null)
        {
            GetObjectToHighlight = getObjectToHighlight;
            ObjectToHighlight = objectToHighlight;
            _blockOtherElements = blockOtherElements;
            if (veilParams == null)
            {
                veilParams = VeilParams.Default;
            }
            VeilParams = veilParams;
        }

        /// <summary>
        /// Disable last highlight and set new highlight.
        /// </summary>
        /// <param name="objectToHighlight">Object to highlight.</param>
        /// <param name="blockOtherElements">Is block other elements.</param>
        /// <param name="getObjectToHighlight">Delegate to get object every time interval</param>
        public void SwitchHighlight(GameObject objectToHighlight, bool blockOtherElements = true, VeilParams veilParams = null, Func<GameObject> getObjectToHighlight = null)
        {
            // Lookers are hidden first. If the new target needs a different controller, the old
            // one would otherwise stay shown.
            HideLookers();
            SetHighlight(objectToHighlight, blockOtherElements, veilParams, getObjectToHighlight);
            SetLookController();
        }

        /// <summary>
        /// Internal initialisation.
        /// </summary>
        public void InitExplicit(GameObject objectToHighlight, bool blockOtherElements = true, VeilParams veilParams = null,
            Func<GameObject> getObjectToHighlight = null)
        {
            // Resets the per-step state. IsCompleted goes back to false, so the same object can
            // run again.
            SetHighlight(objectToHighlight, blockOtherElements, veilParams, getObjectToHighlight);
            IsCompleted = false;
            IsCameraSet = false;
            IsNeedToLockSwipe = false;
            IsLookerCollidersActive = true;
            IsReplicEnable = false;
            ReplicText = string.Empty;
        }

        public void Init(Func<GameObject> getObjectToHighlight,
            bool blockOtherElements = true, VeilParams veilParams = null)
        {
            InitExplicit(null, blockOtherElements, veilParams, getObjectToHighlight);
        }

        public void Init(GameObject objectToHighlight = null,
            bool blockOtherElements = true, VeilParams veilParams = null)
        {
            InitExplicit(objectToHighlight, blockOtherElements, veilParams, null);
        }

        public void Init(bool blockOtherElements)
        {
            InitExplicit(null, blockOtherElements, null, null);
        }

        /// <summary>
        /// Set replic data.
        /// </summary>
        /// <param name="replicText">Replic text.</param>
        /// <param name="characterToShow">Character to show.</param>
        /// <param name="replicPosition">Position of replic. Left or right.</param>
        /// <param name="characterExpression">Character expression.</param>
        /// <param name="useDarkness">Is use darkness.</param>
        public void SetReplic(string replicText, ReplicCharacter characterToShow,
            ReplicPosition replicPosition = ReplicPosition.Left,
            CharacterExpression characterExpression = CharacterExpression.LookAt, bool useDarkness = false)
        {
            // replicText is a localization id. Null or empty gives empty text without a lookup.
            ReplicText = !string.IsNullOrEmpty(replicText)
                ? Singleton<LocalizationMLS>.Instance.GetText(replicText)
                : string.Empty;
            CharacterToShow = characterToShow;
            ReplicPosition = replicPosition;
            CharacterExpression = characterExpression;
            HasReplicDarkness = useDarkness;
            IsReplicEnable = true;
        }

        /// <summary>
        /// Set lookcontroler and him params.
        /// </summary>
        private void SetLookController()
        {
            // Chooses a controller by target. A MapObjectView target uses the map looker, a
            // screen-space-overlay canvas uses the overlay looker, and anything else uses the
            // world-space looker, including objects with no canvas.
            if (_blockOtherElements)
            {
                if (ObjectToHighlight != null)
                {
                    jTutorialViewSharedControls.FullBlockerGUI.Hide();
                    var backgorundObjectMapView = ObjectToHighlight.GetComponent<MapObjectView>();
                    if (backgorundObjectMapView != null)
                    {
                        CurrentTutorialLookAtController = jTutorialViewSharedControls.TutorialLookAtMapObject;
                    }
                    else
                    {
                        var canvas = ObjectToHighlight.GetComponentInParent<Canvas>();
                        if (canvas!=null)
                        {
                            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                            {
                                CurrentTutorialLookAtController =jTutorialViewSharedControls.TutorialLookAtControllerOverlay;
                            }
                            else
                            {
                                CurrentTutorialLookAtController =jTutorialViewSharedControls.TutorialLookAtControllerWorldSpace;
                            }
                        }                     
                        else
                        {
                            CurrentTutorialLookAtController =jTutorialViewSharedControls.TutorialLookAtControllerWorldSpace;
                        }
                    }

                    CurrentTutorialLookAtController.Show();
                    CurrentTutorialLookAtController.LookAtUIObject(ObjectToHighlight, VeilParams);
                    CurrentTutorialLookAtController.SetLookerColliders(IsLookerCollidersActive);                    
                }
                else
                {
                    // With blocking on and no target yet, the whole screen is blocked until
                    // TryToGetObject finds one.
                    HideLookers();
                    jTutorialViewSharedControls.FullBlockerGUI.Show();
                }
            }
            else
            {
                HideLookers();
                jTutorialViewSharedControls.FullBlockerGUI.Hide();
                
            }
        }

        private void HideLookers()
        {
            jTutorialViewSharedControls.TutorialLookAtMapObject.Hide();
            jTutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
            jTutorialViewSharedControls.TutorialLookAtControllerWorldSpace.Hide();
        }
        
        /// <summary>
        /// Activate in game action.
        /// </summary>
        public virtual void Activate()
        {
            jDebug.Log($"<color=#00aaaa>Hard Tutorial: {GetType()} OnActivate started</color>");
            if (IsCompleted)
            {
                return;
            }
            
            // Если IsCompleted = true, нет смысла делать все дальнейшее => уходим сразу
            if (OnActivate != null)
            {
                OnActivate();
                if (IsCompleted)
                {
                    return;
                }
            }

            // The full blocker is shown first. SetLookController below hides it again when there
            // is a target or when blocking is off.
            jTutorialViewSharedControls.FullBlockerGUI.Show();

            // This applies only when the target is fetched later through the delegate and no
            // object was given directly.
            if (_blockOtherElements && ObjectToHighlight == null && GetObjectToHighlight != null )
            {
                TryToGetObject();
            }

            jHardTutorial.IsNeedToLockSwipe = IsNeedToLockSwipe;
            if (IsCameraSet || !jHardTutorial.IsTutorialCompleted)
            {
                // Zoom example: MinZoom 2, MaxZoom 10 and a normalized value of 0.1 give 2 + 8 ×
                // 0.1 = 2.8.
                _lastTargetCameraZoomNormalized = !IsCameraSet ? _lastTargetCameraZoomNormalized : TargetCameraZoomNormalized;
                _lastTargetCameraPos = !IsCameraSet ? _lastTargetCameraPos : TargetCameraPos;
                float delta = jGameCamera.MaxZoom - jGameCamera.MinZoom;
                var zoomLevel = jGameCamera.MinZoom + delta * _lastTargetCameraZoomNormalized;
                jGameCamera.ZoomTo(_lastTargetCameraPos, CameraSwipeMode.Fly, zoomLevel, TargetCameraSpeed);
            }
            
            
            SetLookController();

            if (NeedDisableBuildingsColliders)
            {
                // Colliders are turned off on all sector maps except PermittedColliderBuilding, so
                // only that building stays clickable.
                ChangeCollidersState(false, PermittedColliderBuilding);
            }
            
            if (OnActivateCompleted != null)
            {
                OnActivateCompleted();
            }
        }
	    
        /// <summary>
        /// Try to get object.
        /// Create object no may be at the same time who action is created.
        /// So, action call method to set next up timer and try to get object to hightlight.
        /// </summary>
        public void TryToGetObject()
        {
            // The earlier pending timer is cancelled so that only one retry chain runs.
            if (_callFuncTimer!=null)
            {
                _callFuncTimer.CancelTimeout();
            }
            // GetObjectToHighlight must be set here, since it is called without a null check.
            var highlObject = GetObjectToHighlight();
            if (highlObject == null)
            {
                jDebug.Log("<color=#00aaaa>Hard Tutorial: Try to get object to focus was failed; Next try after 0.5 seconds</color>");
                // This retries every 0.5 seconds until the delegate returns an object, or until
                // the timer is cancelled on completion or Empty.
                _callFuncTimer = jTimerManager.SetTimeout(0.5f, TryToGetObject);
            }
            else
            {
                jDebug.Log("<color=#00aaaa>Hard Tutorial: Object to highlight was catched!</color>");
                ObjectToHighlight = highlObject;
                SetLookController();
            }
        }

        /// <summary>
        /// Method to complete Action.
        /// </summary>
        public virtual void DoCompleteAction(bool isCancel = false)
        {
            // A second completion does nothing, so OnComplete and the parent callback run at most
            // once.
            if (IsCompleted)
            {
                return;
            }
            _callFuncTimer?.CancelTimeout();
            if (NeedDisableBuildingsColliders)
            {
				// Restores colliders with no ignored object, so every building on each map is
				// enabled again.
				ChangeCollidersState(true, null);
            }

            if (OnComplete != null)
            {
                OnComplete();
            }

            // This runs after OnComplete, so the callback still sees IsCompleted as false.
            MarkActionCompleted(isCancel);
        }
	    
        /// <summary>
        /// Hide lookered environment.
        /// </summary>
        public void HideLooker()
        {
            _blockOtherElements = false;
            SetLookController();
        }

        /// <summary>
        /// Change collider state for all sectors.
        /// </summary>
        /// <param name="isEnabled">Enable or disable colliders.</param>
        /// <param name="ignoreObject">Ignore object.</param>
        protected void ChangeCollidersState(bool isEnabled, MapObjectView ignoreObject = null)
        {
            ChangeCollidersState(isEnabled, BusinessSectorsTypes.Town, ignoreObject);
            ChangeCollidersState(isEnabled, BusinessSectorsTypes.Farm, ignoreObject);
            ChangeCollidersState(isEnabled, BusinessSectorsTypes.HeavyIndustry, ignoreObject);
            ChangeGlobalSectorCollidersState(isEnabled);
        }

        /// <summary>
        /// Change collider state for all objects in this sector.
        /// </summary>
        /// <param name="isEnabled">Enable or disable colliders.</param>
        /// <param name="sectorID">Sector ID.</param>
        /// <param name="ignoreObject">Do not enable or disable colladers for object.</param>
        protected void ChangeCollidersState(bool isEnabled, BusinessSectorsTypes sectorID, MapObjectView ignoreObject = null)
        {
            CityMapView targetMap = jGameManager.GetMapView(sectorID.GetBusinessSectorId());
            targetMap.SetCollidersState(isEnabled, ignoreObject);
        }

        /// <summary>
        /// Change collider state for all objects in global sector.
        /// </summary>
        /// <param name="state">Enable or disable colliders.</param>
        protected void ChangeGlobalSectorCollidersState(bool state)
        {
            jGameManager.GlobalCityMapView.SetCollidersState(state, MapObjectView);
        }

        /// <summary>
        /// Action Complete and need switch is need actions.
        /// </summary>
        /// <param name="isCancel">Is Action Complete or it was canceled.</param>
        private void MarkActionCompleted(bool isCancel = false)
        {
            // The swipe lock is released whether the step was finished or cancelled.
            jHardTutorial.IsNeedToLockSwipe = false;
            if (!IsCompleted)
            {
                IsCompleted = true;
                // A cancel marks the step completed but does not notify ParentView.
                if (!isCancel)
                {
                    ParentView.ActionCompletedCallback();
                }
            }
        }
	    
        /// <summary>
        /// Remove all data from object.
        /// </summary>
        public void Empty()
        {
            IsNeedToLockSwipe = false;
            jHardTutorial.IsNeedToLockSwipe = false;
            IsReplicEnable = false;
            IsCameraSet = false;
            _blockOtherElements = false;
            ObjectToHighlight = null;
            // The timer is cancelled before the delegate is cleared, so a pending retry cannot
            // call a null GetObjectToHighlight. IsCompleted is left unchanged.
            _callFuncTimer?.CancelTimeout();
            GetObjectToHighlight = null;
            OnActivate = null;
            OnActivateCompleted = null;
            OnComplete = null;
        }
    }
}
