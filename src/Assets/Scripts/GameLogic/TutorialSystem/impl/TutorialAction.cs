/*
 * Runs one tutorial action from setup to completion. Init resets the per-run state, and the Set
 * and Add methods configure the replica, camera, objects to show or hide, and extra completion
 * signals. Activate applies all of that: it shows the GUI blocker, moves the camera, places the
 * highlight arrow, toggles objects and subscribes to the chosen signals. DoCompleteAction undoes
 * the subscriptions and any retry timer, runs OnComplete, then restores object states and reports
 * to the parent view. Subclasses override the pre-activation check and add their own completion
 * signals.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.MainScreen;
using Assets.Scripts.Engine.UI.Views.TutorialIndicators;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.Controller;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.UISystem.impl;
using Assets.Scripts.Resources_Proxy;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.StartApplicationSequence;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using UnityEngine;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialAction
    {
        /// <summary>
        /// Дополнительные сигналы, которые завершат конкретное действие
        /// </summary>
        private AdditionalSignalsToCompleteType _additionalSignalsToCompleteAction;

        /// <summary>
        /// Chooses among three look-controller modes in SetLookController: arrow on an object, a
        /// full blocker, or neither.
        /// </summary>
        private bool _blockOtherElements;
        /// <summary>
        /// Pending retry from TryToGetObject. It is cancelled before each new attempt, on
        /// completion and in Empty.
        /// </summary>
        private ITimer _callFuncTimer;
        /// <summary>
        /// The value is activeInHierarchy at the moment the object was added. MarkActionCompleted
        /// writes it back with SetActive.
        /// </summary>
        private Dictionary<GameObject, bool> _gameObjectsToShow = new Dictionary<GameObject, bool>();
        private Dictionary<GameObject, bool> _gameObjectsToHide = new Dictionary<GameObject, bool>();
        protected TutorialLookAtController TutorialLookAtController;

        /// <summary>
        /// На что нужно указать стрелочкой
        /// </summary>
        protected GameObject ObjectToHighlight;

        /// <summary>
        /// Обновить объект, на который указала стрелочка через указанное время
        /// </summary>
        protected Func<GameObject> GetObjectToHighlight;

        public Func<bool> OnCompleteCheckCrops;
        /// <summary>
        /// Runs first in Activate. If it completes the action, Activate stops before touching the
        /// blocker, camera or signals.
        /// </summary>
        public Action OnActivate;
        /// <summary>
        /// Runs as the last step of a full Activate, after all listeners are subscribed.
        /// </summary>
        public Action OnActivateCompleted;
        /// <summary>
        /// Runs at most once, in DoCompleteAction, while IsCompleted is still false.
        /// </summary>
        public Action OnComplete;
        
        /// <summary>
        /// Passed to SetLookerColliders together with PermittedPanelType. Init sets it back to
        /// true.
        /// </summary>
        public bool IsLookerCollidersActive = true;
        protected TutorialViewBase ParentView; //член класса туториала-->кто валидирует завершение данного действия
        public Type PermittedPanelType;

        protected Func<bool> ParentFunc = null;

        /// <summary>
        /// Затемнение выставляется вручную
        /// </summary>

        public UIPanelView FullGUIBlocker;

        /// <summary>
        /// OnCropReady compares each agricultural field's map position against this value.
        /// </summary>
        public Vector2F FieldPosition = null;

        /// <summary>
        /// CTOR
        /// </summary>
        public TutorialAction()
        {
            // -1 is also SetCamera's default speed, so both paths hand ZoomTo the same default.
            TargetCameraSpeed = -1;
        }

        /// <summary>
        /// Поведение реплики
        /// </summary>
        public bool IsReplicEnable { get; private set; }

        public bool HasReplicDarkness { get; private set; }

        public string ReplicText { get; private set; }

        public bool IsCompleted { get; private set; }

        public VeilParams VeilParams { get; private set; }

        public ReplicCharacter CharacterToShow { get; private set; }

        public ReplicPosition ReplicPosition { get; private set; }

        public CharacterExpression CharacterExpression { get; private set; }

        #region Camera

        // параметры камеры, которые будут выставлены, когда объект станет активным. если далее выставлены - то произойдет движение камеры в указанный параметр
        public bool IsCameraSet { get; private set; }

        public Vector2F TargetCameraPos { get; private set; }

        public float TargetCameraZoomNormalized { get; private set; }

        public float TargetCameraSpeed { get; private set; }

        #endregion

        #region Injects

        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public ICamera jGameCamera { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject] public ITimerManager jTimerManager { get; set; }

        [Inject] public ITutorial jTutorial { get; set; }

        [Inject]
        public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildFinished { get; set; }

        [Inject]
        public SignalFactoryProduceSlotFinished jSignalFactoryProduceSlotFinished { get; set; }

        [Inject]
        public SignalOnMineProduceSlotFinished jSignalMineProduceSlotFinished { get; set; }

        [Inject]
        public OnChangeGrowingState jOnChangeGrowingState { get; set; }
        #endregion

        /// <summary>
        /// Устанавливает дополнительные сигналы, которые завершат действие в  Activate()
        /// </summary>
        /// <param name="additionalSignalsToCompleteAction"></param>
        public void SetAdditionalSignalsToCompleteAction(AdditionalSignalsToCompleteType additionalSignalsToCompleteAction)
        {
            // The flags are read in both Activate and DoCompleteAction. If they change between the
            // two calls, a listener can stay subscribed.
            _additionalSignalsToCompleteAction = additionalSignalsToCompleteAction;

        }

        /// <summary>
        /// Установить финальную функцию провреки на завершенность действия! Если она истина - действие завершится.
        /// </summary>
        /// <param name="funcToDepend"></param>
        public void SetDependencyWithAction(Func<bool> funcToDepend)
        {
            ParentFunc = funcToDepend;
        }

        /// <summary>
        /// The base check consults only the dependency set through SetDependencyWithAction; with
        /// none set, it always reports not completed.
        /// </summary>
        public virtual bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null)
            {
                if (ParentFunc.Invoke())
                {
                    return true;
                }
            }

            return false;
        }

		public void AddGameObjectToShow(GameObject gameObjectThatNeedToShow)
        {
            if(_gameObjectsToShow == null)
                _gameObjectsToShow = new Dictionary<GameObject, bool>();

            // Only the first add of an object counts, so the recorded state comes from that
            // moment. Init replaces both dictionaries, so add objects after Init.
            if(!_gameObjectsToShow.ContainsKey(gameObjectThatNeedToShow))
                _gameObjectsToShow.Add(gameObjectThatNeedToShow, gameObjectThatNeedToShow.activeInHierarchy);
        }

        public void AddGameObjectToHide(GameObject gameObjectThatNeedToHide)
        {
            if(_gameObjectsToHide == null)
                _gameObjectsToHide = new Dictionary<GameObject, bool>();

            if(!_gameObjectsToHide.ContainsKey(gameObjectThatNeedToHide))
                _gameObjectsToHide.Add(gameObjectThatNeedToHide, gameObjectThatNeedToHide.activeInHierarchy);
        }

        #region Public methods

        public void SetCamera(Vector2F newCameraPos, float newCameraZoomNormalized, float speed = -1)
        {
            TargetCameraPos = newCameraPos;
            TargetCameraZoomNormalized = newCameraZoomNormalized;
            TargetCameraSpeed = speed;

            // Only this flag makes Activate move the camera. Init clears it.
            IsCameraSet = true;
        }

        public void Init(Action actionCompletedCallback, TutorialLookAtController tutorialLookAtController, GameObject objectToHighlight, bool blockOtherElements,
            TutorialViewBase parentView, VeilParams veilParams = null, Func<GameObject> getObjectToHighlight = null)
        {
            if (veilParams == null)
            {
                // Each call to Default builds a new instance, so actions never share one
                // VeilParams object.
                veilParams = VeilParams.Default;
            }

            // Init does not reset the extra completion flags, ParentFunc, FieldPosition, the
            // callbacks or the replica character fields. Those keep whatever an earlier run set.
            _gameObjectsToShow = new Dictionary<GameObject, bool>();
            _gameObjectsToHide = new Dictionary<GameObject, bool>();
            ParentView = parentView;
            IsCompleted = false;
            IsCameraSet = false;
            TutorialLookAtController = tutorialLookAtController;
            IsLookerCollidersActive = true;
            PermittedPanelType = null;
            GetObjectToHighlight = getObjectToHighlight;
            ObjectToHighlight = objectToHighlight;
            _blockOtherElements = blockOtherElements;
            VeilParams = veilParams;
            IsReplicEnable = false;
            ReplicText = string.Empty;
        }

        public void SetReplic(string replicText, ReplicCharacter characterToShow, ReplicPosition replicPosition = ReplicPosition.Left, CharacterExpression characterExpression = CharacterExpression.LookAt, bool useDarkness = false)
        {
            ReplicText = replicText;
            CharacterToShow = characterToShow;
            ReplicPosition = replicPosition;
            CharacterExpression = characterExpression;
            HasReplicDarkness = useDarkness;
            // Init and Empty turn the replica off again.
            IsReplicEnable = true;
        }

        #endregion

        /// <summary>
        /// Ожидание наведения стрелки на объект
        /// </summary>
        void SetLookController()
        {
            // With no controller, neither the arrow nor FullGUIBlocker is changed.
            if (TutorialLookAtController == null)
            {
                return;
            }
            TutorialLookAtController.SetLookerColliders(IsLookerCollidersActive, PermittedPanelType);

            // Blocking with a known object shows the arrow and hides the full blocker. Blocking
            // with no object hides the arrow and keeps the full blocker up. Not blocking hides
            // both.
            if (_blockOtherElements)
            {
                if (ObjectToHighlight != null)
                {
                    TutorialLookAtController.Show();
                    FullGUIBlocker.Hide();
                    TutorialLookAtController.LookAtUIObject(ObjectToHighlight, VeilParams);
                }
                else
                {
                    TutorialLookAtController.Hide();
                    FullGUIBlocker.Show();
                }
            }
            else
            {
                TutorialLookAtController.Hide();
                FullGUIBlocker.Hide();
            }
        }

        #region Regular methods

        public virtual void Activate(GameObject fullGUIBlocker)
        {
            jDebug.Log(GetType() + " OnActivate");
            if (OnActivate != null)
            {
                OnActivate();

                // IsCompleted is only set by MarkActionCompleted, so this is true only when
                // OnActivate drove the action through DoCompleteAction.
                if (IsCompleted)
                {
                    return;
                }
            }

            // Must come before TryToGetObject and SetLookController, because both call Show or
            // Hide on FullGUIBlocker.
            FullGUIBlocker = fullGUIBlocker.GetComponent<UIPanelView>();
            FullGUIBlocker.Show();
            // Polling is needed only when the action blocks input, has no fixed object and has a
            // getter to ask.
            if (_blockOtherElements && ObjectToHighlight == null && GetObjectToHighlight != null)
                TryToGetObject();

            if (IsCameraSet)
            {
                // Maps the normalized zoom linearly between the camera limits. For example,
                // MinZoom 2, MaxZoom 10 and 0.25 give 2 + 8 × 0.25 = 4.
                var newZoom = jGameCamera.MinZoom + (jGameCamera.MaxZoom - jGameCamera.MinZoom) * TargetCameraZoomNormalized;
                jGameCamera.ZoomTo(TargetCameraPos, CameraSwipeMode.Fly, newZoom,TargetCameraSpeed);
            }

            SetLookController();
            
            // Objects are forced on or off here; their recorded states are restored on completion.
            foreach (KeyValuePair<GameObject, bool> gameObject in _gameObjectsToShow)
                gameObject.Key.SetActive(true);
            foreach (KeyValuePair<GameObject, bool> gameObject in _gameObjectsToHide)
                gameObject.Key.SetActive(false);

            if ((_additionalSignalsToCompleteAction & AdditionalSignalsToCompleteType.Building) == AdditionalSignalsToCompleteType.Building)
            {
                // Removing before adding keeps a repeated Activate from registering the same
                // handler twice.
                jSignalOnMapObjectBuildFinished.RemoveListener(OnBuildingFinished);
                jSignalOnMapObjectBuildFinished.AddListener(OnBuildingFinished);
            }
            if ((_additionalSignalsToCompleteAction & AdditionalSignalsToCompleteType.FactoryProduceSlotFinished) == AdditionalSignalsToCompleteType.FactoryProduceSlotFinished)
            {
                jSignalFactoryProduceSlotFinished.RemoveListener(OnSlotFinished);
                jSignalFactoryProduceSlotFinished.AddListener(OnSlotFinished);
            }
            if ((_additionalSignalsToCompleteAction & AdditionalSignalsToCompleteType.MineProduceSlotFinished) == AdditionalSignalsToCompleteType.MineProduceSlotFinished)
            {
                jSignalMineProduceSlotFinished.RemoveListener(OnSlotFinished);
                jSignalMineProduceSlotFinished.AddListener(OnSlotFinished);
            }
            // The crop signal is wired only when its injected instance is present;
            // DoCompleteAction applies the same null check.
            if ((_additionalSignalsToCompleteAction & AdditionalSignalsToCompleteType.CropsGrowing) == AdditionalSignalsToCompleteType.CropsGrowing && jOnChangeGrowingState!=null)
            {
                jOnChangeGrowingState.RemoveListener(OnCropReady);
                jOnChangeGrowingState.AddListener(OnCropReady);
            }
            if (OnActivateCompleted != null)
                OnActivateCompleted();
        }

        /// <summary>
        /// Попытка делать запрос объекта, на который нужно указать
        /// </summary>
        public void TryToGetObject()
        {
            // Cancelling first means at most one retry timer is pending at any time.
            if (_callFuncTimer != null)
                _callFuncTimer.CancelTimeout();
            var newObject = GetObjectToHighlight();
            if (newObject == null)
            {
                jDebug.Log("Была неудачная попытка получить объект, попробую через 0.5 секунд");
                // Retries every 0.5 s with no limit, until the getter returns an object or
                // DoCompleteAction or Empty cancels the timer.
                _callFuncTimer = jTimerManager.SetTimeout(0.5f, TryToGetObject);
                return;
            }
            jDebug.Log("Объект фокусировки был пойман!");
            ObjectToHighlight = newObject;
            // Runs the mode choice again so the arrow moves from the full blocker onto the new
            // object.
            SetLookController();
        }

        public virtual void DoCompleteAction(bool isCancel = false)
        {
            // Cleanup runs before the IsCompleted check, so a repeat call after completion still
            // removes listeners and timers.
            if ((_additionalSignalsToCompleteAction & AdditionalSignalsToCompleteType.Building) == AdditionalSignalsToCompleteType.Building)
            {
                jSignalOnMapObjectBuildFinished.RemoveListener(OnBuildingFinished);
            }
            if ((_additionalSignalsToCompleteAction & AdditionalSignalsToCompleteType.FactoryProduceSlotFinished) == AdditionalSignalsToCompleteType.FactoryProduceSlotFinished)
            {
                jSignalFactoryProduceSlotFinished.RemoveListener(OnSlotFinished);
            }
            if ((_additionalSignalsToCompleteAction & AdditionalSignalsToCompleteType.MineProduceSlotFinished) == AdditionalSignalsToCompleteType.MineProduceSlotFinished)
            {
                jSignalMineProduceSlotFinished.RemoveListener(OnSlotFinished);
            }
            if ((_additionalSignalsToCompleteAction & AdditionalSignalsToCompleteType.CropsGrowing) == AdditionalSignalsToCompleteType.CropsGrowing && jOnChangeGrowingState != null)
            {
                jOnChangeGrowingState.RemoveListener(OnCropReady);
            }
            if (_callFuncTimer != null)
            {
                _callFuncTimer.CancelTimeout();
                _callFuncTimer = null;
            }
            if (IsCompleted)
            {
                return;
            }

            // Runs before MarkActionCompleted, so OnComplete still sees IsCompleted as false.
            if (OnComplete != null)
            {
                OnComplete();
            }

            MarkActionCompleted(isCancel);
        }

        private void OnSlotFinished(Id_IMapObject obj)
        {

            DoCompleteAction();
        }
        private void OnStudyFinished(Id_IMapObject obj)
        {

            DoCompleteAction();
        }

        private void OnBuildingFinished(IMapObject obj)
        {
            // Road completions are ignored, so only a finished non-road object ends the action.
            if (obj.MapObjectType != AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.Road)
                DoCompleteAction();
        }

        public void OnCropReady(Id_IMapObject mapID, AgriculturalType type, AgriculturalFieldState fieldState)
        {
            // The handler's arguments are ignored. Every agricultural field on the map is scanned
            // instead.
            var objectsOfType = jGameManager.CurrentCityMap.FindAllMapObjects(AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.AgriculturalField);
            foreach (var objOfType in objectsOfType)
            {
                var field = objOfType as IAgriculturalField;
                // The field must sit at FieldPosition and be in Progress3. The first such field
                // completes the action.
                if (objOfType.MapPosition == FieldPosition && field != null && field.CurrentState == AgriculturalFieldState.Progress3)
                {
                    DoCompleteAction();
                    return;
                }
            }
        }



        private void MarkActionCompleted(bool isCancel = false)
        {
            // Object states are restored even when the action was already completed, so repeated
            // calls leave them at their recorded values.
            foreach (KeyValuePair<GameObject, bool> gameObject in _gameObjectsToShow)
                gameObject.Key.SetActive(gameObject.Value);
            foreach (KeyValuePair<GameObject, bool> gameObject in _gameObjectsToHide)
                gameObject.Key.SetActive(gameObject.Value);

            if (IsCompleted)
                return;
            
            IsCompleted = true;

            // A cancel still marks the action completed but does not notify the parent view.
            if (!isCancel)
            {
                ParentView.ActionCompletedCallback();
            }
        }

        public void Empty()
        {
            // Empty clears presentation and callbacks only. IsCompleted, the object dictionaries,
            // the camera target and the extra signal flags stay as they are.
            IsReplicEnable = false;
            IsCameraSet = false;
            _blockOtherElements = false;
            ObjectToHighlight = null;
            if (_callFuncTimer != null)
            {
                _callFuncTimer.CancelTimeout();
                _callFuncTimer = null;
            }
            GetObjectToHighlight = null;
            OnActivate = null;
            OnActivateCompleted = null;
            OnComplete = null;
        }
        #endregion
    }

    /// <summary>
    /// Settings passed to the look controller when it points at a UI object: target, arrow mode,
    /// min and max offsets, tint and sibling offset.
    /// </summary>
    public class VeilParams
    {
        public static VeilParams GetVeilParamWithOffsets(float offsetMinX, float offsetMinY, float offsetMaxX, float offsetMaxY)
        {
            // Only the two offsets are set; every other field keeps its declared default.
            var toRet = new VeilParams
            {
                OffsetMin = new Vector2(offsetMinX, offsetMinY),
                OffsetMax = new Vector2(offsetMaxX, offsetMaxY)
            };
            return toRet;
        }

        public Transform TargetObject;

        public EArrowMode arrowMode = EArrowMode.TopLeft;

        public Vector2 OffsetMin = new Vector2();

        public Vector2 OffsetMax = new Vector2();

        /// <summary>
        /// Fully transparent black unless set explicitly.
        /// </summary>
        public Color TintColor = new Color(0, 0, 0, 0);

        public int SiblingOffset = -1;

        public static VeilParams Default
        {
            get
            {
                var veilParams = new VeilParams {arrowMode = EArrowMode.TopLeft};
                return veilParams;
            }
        }
    }
}
