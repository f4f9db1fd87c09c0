/*
 * Tracks which UI panels are on screen, keeps them ordered and backed by a shared backdrop button,
 * and defers some popups until the screen is clear. Panels are collected once from the hidden
 * container when the view is registered. After that, the injected enabled and hide signals keep
 * `_visiblePanels` up to date, move top-level panels between the visible and hidden containers,
 * and move the backdrop to the highest auto-fading panel. Popups that must wait are stored in
 * `_panelsInQueue`, and each hide signal shows at most one of them. The static accessors go
 * through `_instance`, so they only work after `PreRegister` has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Signals;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.StrangeIoC;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.LanraRa.UI.Core.Views
{
    public class UIManager : AViewMediator, IUIManager
    {
        /// <summary>
        /// Panel types that may stay visible while the UI still counts as closed and queued popups
        /// may appear. Matching uses the exact runtime type, so subclasses of these types do not
        /// count.
        /// </summary>
        private static readonly List<Type> DefaultOnlyVisible = new List<Type>
        {
            typeof(Assets.Scripts.Engine.UI.Views.Hud.HudView),
            typeof(TutorialFullUIBlocker)
        };

        /// <summary>
        /// Camera zoom is approved only while every visible panel has exactly one of these types.
        /// </summary>
        private static readonly List<Type> ForCameraOnlyVisible = new List<Type>
        {
            typeof(Assets.Scripts.Engine.UI.Views.Hud.HudView),
            typeof(ConstractConfirmPanelView),
            typeof(ReplicsController),
            typeof(TutorialLookAtControllerOverlay),
            typeof(TutorialLookAtControllerWorldSpace),
            typeof(TutorialLookAtMapObject),
        };


        /// <summary>
        /// Assigned in `PreRegister`; the static getters dereference it, so calling them earlier
        /// throws.
        /// </summary>
        private static UIManager _instance;

        /// <summary>
        /// Rebuilt in `Initialize` from the hidden container, so any serialized contents are
        /// replaced. Every panel lookup searches only this list.
        /// </summary>
        [SerializeField] private List<UIPanelView> _panels;
        /// <summary>
        /// Order follows the order of enable signals, and the last element is treated as the top
        /// panel by every "top" or "last" query.
        /// </summary>
        [SerializeField] private List<UIPanelView> _visiblePanels;
        /// <summary>
        /// Panels waiting to be shown, each with its `Initialize` parameter, drained in FIFO order
        /// by `TryShowPanelFromQueue`.
        /// </summary>
        private Queue<UIPanelSettings> _panelsInQueue;

        [SerializeField] private Transform _visiblePanelsContainer;
        [SerializeField] private Transform _hiddenPanelsContainer;
        [SerializeField] private FadeOuterUIButton _fadeBackgroundButton;
        [SerializeField] private GameObject _overlayCanvas;

        private readonly Signal _signalOnAllPanelsHide = new Signal();
        
        [Inject] public virtual SignalOnEnabledPanel jSignalOnEnabledPanel { get; set; }
        [Inject] public virtual SignalOnHidePanel jSignalOnHidePanel { get; set; }
        [Inject] public IHardTutorial jHardTutorial { get; set; }
        [Inject] public SignalOnFinishTutorial jSignalOnFinishTutorial { get; set; }
        [Inject] public ShowPreloaderSignal jShowPreloaderSignal { get; set; }
        [Inject] public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }
        [Inject] public AllaVex.GameLogic.Common.Controllers.Signals.SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }
        [Inject] public FinishApplicationInitSignal jFinishApplicationInitSignal { get; set; }

        /// <summary>
        /// Returns the first registered panel assignable to `T`, or null.
        /// </summary>
        public static T GetPanel<T>() where T : UIPanelView
        {
            return _instance.GetPanelImpl<T>();
        }

        public static UIPanelView GetPanel(Type targetPanelType)
        {
            return _instance.GetPanelImpl(targetPanelType);
        }

        public static GameObject GetOverlayCanvas()
        {
            return _instance.GetOverlayCanvasImpl();
        }

        public bool IsAllPanelsClosed
        {
            // Also true when nothing is visible, because `TrueForAll` on an empty list returns
            // true.
            get { return IsVisibleOnly(DefaultOnlyVisible) && _panelsInQueue.Count == 0; }
        }

        public bool IsCameraZoomApprovedByUIManager
        {
            get { return IsVisibleOnly(ForCameraOnlyVisible); }
        }

        public bool IsPreloaderCloudsActive { get; private set; }
        public List<UIPanelView> VisiblePanels
        {
            get { return _visiblePanels; }
        }

        public List<UIPanelView> Panels
        {
            get { return _panels; }
        }

        public Signal SignalOnAllPanelsHide
        {
            get { return _signalOnAllPanelsHide; }
        }

        /// <summary>
        /// Registration with the context comes first; `Initialize` and `AddListeners` then use
        /// injected signals and `_instance` becomes usable.
        /// </summary>
        protected override void PreRegister()
        {
            if (autoRegisterWithContext && !registeredWithContext)
            {
                bubbleToContext(this, true, true);
            }
            _instance = this;

            Initialize();
            AddListeners();
        }

        protected override void OnRegister()
        {

        }

        protected override void OnRemove()
        {

        }

        private GameObject GetOverlayCanvasImpl()
        {
            return _overlayCanvas;
        }

        private void Initialize()
        {
            _panels = new List<UIPanelView>();
            _visiblePanels = new List<UIPanelView>();
            _panelsInQueue = new Queue<UIPanelSettings>();
            
            // `includeInactive` is true so hidden, inactive panels are found too. Only TopLevel
            // and Child panels are kept, so other panel types can never be returned by `GetPanel`
            // or shown via `ShowPanel`.
            var comparableComponents = _hiddenPanelsContainer.GetComponentsInChildren<UIPanelView>(true)
                                                             .Where(c => c.PanelType == PanelType.TopLevel || c.PanelType == PanelType.Child);
            foreach (var comparablePanel in comparableComponents)
            {
                _panels.Add(comparablePanel);
            }

            jSignalOnNanoGemsDropped.AddListener(ShowNanoGemMachine);
        }

        /// <summary>
        /// Drops of zero or fewer are ignored. A positive count becomes the popup's parameter, and
        /// the popup may be queued rather than shown.
        /// </summary>
        private void ShowNanoGemMachine(int nanoGems)
        {
            if (nanoGems > 0)
            {
                ShowPanel<Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup.NanoGemsPopupView>(nanoGems);
            }

        }

        private void AddListeners()
        {
            // Runs once at the end of app init. If the tutorial is unfinished, the backdrop stops
            // receiving raycasts, so tapping it cannot close panels until the tutorial finishes.
            jFinishApplicationInitSignal.AddOnce(() =>
            {
                var tutorialAlreadyDone = jHardTutorial.IsTutorialCompleted;
                if (!tutorialAlreadyDone)
                {
                    _fadeBackgroundButton.GradientFadeImage.raycastTarget = false;
                    jSignalOnFinishTutorial.AddOnce(() =>
                    {
                        _fadeBackgroundButton.GradientFadeImage.raycastTarget = true;
                    });
                }

            });

            // A backdrop tap closes the top panel only if that panel is auto-closing.
            _fadeBackgroundButton.OnClick.AddListener(() =>
            {
                HideTopAutoHidePanel();
            });

            // A panel enabled again while already tracked is ignored, so each panel appears at
            // most once. Only TopLevel and Child panels are tracked, but every enabled panel still
            // goes through reparenting and the fade check.
            jSignalOnEnabledPanel.AddListener((view) =>
            {
                UIPanelView queryView = view;
                var any = _visiblePanels.Any(p => p == queryView);
                if (any)
                    return;

                if (view.PanelType == PanelType.TopLevel || view.PanelType == PanelType.Child)
                    _visiblePanels.Add(view);
                
                SetParentContainer(view, true);
                CheckForFadeImage(view, true);
            });
            // The panel is removed before the all-closed check, the backdrop update and the queue
            // attempt. This lets the freed screen count as clear and keeps the hidden panel from
            // being picked as the new backdrop owner.
            jSignalOnHidePanel.AddListener((view) =>
            {
                if (view.PanelType == PanelType.TopLevel || view.PanelType == PanelType.Child)
                {
                    _visiblePanels.Remove(view);

                    if (IsAllPanelsClosed)
                        _signalOnAllPanelsHide.Dispatch();
                }
                
                SetParentContainer(view, false);
                CheckForFadeImage(view, false);
                
                TryShowPanelFromQueue();
            });

            jShowPreloaderSignal.AddListener(OnShowPreloaderClouds);
            jSignalPreloaderCloudHideEnded.AddListener(OnHidePreloaderClouds);
        }

        private void OnShowPreloaderClouds(LoaderPanelType panelType)
        {
            IsPreloaderCloudsActive = true;
        }

        private void OnHidePreloaderClouds()
        {
            IsPreloaderCloudsActive = false;
        }

        /// <summary>
        /// Only TopLevel panels change parent; Child panels stay inside their parent panel's
        /// hierarchy.
        /// </summary>
        private void SetParentContainer(UIPanelView view, bool isVisible)
        {
            if (view.PanelType != PanelType.TopLevel)
            {
                return;
            }
            
            if (isVisible)
            {
                UIPanelView lastPanel = null;
                // Finds the insertion point by depth. With container depths [1,3,5], a view of
                // depth 4 stops at 5 (index 2) and is inserted before it. Depth 6 ends on 5 (index
                // 2), and since 5 <= 6 the index becomes 3, the end. Depth 3 also stops at 5, so
                // it goes after the existing 3. Children without a `UIPanelView` are skipped.
                for (var i = 0; i < _visiblePanelsContainer.childCount; i++)
                {
                    var panel = _visiblePanelsContainer.GetChild(i).GetComponent<UIPanelView>();
                    if (panel == null)
                    {
                        continue;
                    }

                    lastPanel = panel;
                    if (panel.Depth > view.Depth)
                    {
                        break;
                    }
                }

                int siblingIndex = lastPanel == null ? 0 : lastPanel.transform.GetSiblingIndex();
                if (lastPanel != null && lastPanel.Depth <= view.Depth)
                {
                    siblingIndex++;
                }

                // Reparenting must happen before `SetSiblingIndex`, because the index is relative
                // to the new parent.
                view.CacheMonobehavior.CachedTransform.SetParent(_visiblePanelsContainer);

                view.transform.SetSiblingIndex(siblingIndex);
            }
            else
            {
                view.CacheMonobehavior.CachedTransform.SetParent(_hiddenPanelsContainer);
            }
        }

        /// <summary>
        /// Does nothing for panels that are not auto-fading. On show, the backdrop is handed the
        /// new panel's parent, transform, depth and gradient flag.
        /// </summary>
        private void CheckForFadeImage(UIPanelView view, bool isVisible)
        {
            if (!view.IsAutoFading)
            {
                return;
            }

            if (isVisible)
            {
                _fadeBackgroundButton.Set(
                        view.transform.parent,
                        view.CacheMonobehavior.CachedTransform,
                        view.Depth,
                        IsGradientFade(view)
                    );
            }
            else
            {
                // On hide, scans from the top of the visible list to find the highest panel that
                // still fades and moves the backdrop to it. If none remains, the backdrop object
                // is deactivated.
                for (var i = _visiblePanels.Count - 1; i >= 0; i--)
                {
                    if (!_visiblePanels[i].IsAutoFading)
                        continue;

                    _fadeBackgroundButton.Set(_visiblePanels[i].transform.parent,
                                              _visiblePanels[i].CacheMonobehavior.CachedTransform,
                                              _visiblePanels[i].Depth,
                                              IsGradientFade(_visiblePanels[i]));

                    return;
                }

                _fadeBackgroundButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Gradient only when the panel has an `AutoFadeOuterBackground` whose `IsFadesGradiented`
        /// is set; otherwise false.
        /// </summary>
        private bool IsGradientFade(UIPanelView view)
        {
            var backgroundFade = view.CacheMonobehavior.GetCacheComponent<AutoFadeOuterBackground>();
            return backgroundFade != null && backgroundFade.IsFadesGradiented;
        }

        /// <summary>
        /// Returns the panel that was hidden, or null when nothing is visible or the top panel is
        /// not auto-closing.
        /// </summary>
        public UIPanelView HideTopAutoHidePanel()
        {
            var lastPanel = GetLastPanel(_visiblePanels);
            if (lastPanel != null && lastPanel.IsAutoClosing)
            {
                lastPanel.Hide();
                return lastPanel;
            }
            return null;
        }

        /// <summary>
        /// Unlike `HideTopAutoHidePanel`, this ignores `IsAutoClosing` and returns the top panel or
        /// null.
        /// </summary>
        public UIPanelView HideTopPanel()
        {
            var lastPanel = GetLastPanel(_visiblePanels);
            if (lastPanel != null)
            {
                lastPanel.Hide();
            }
            return lastPanel;
        }

        /// <summary>
        /// Hides the first visible panel assignable to `T`; if none is visible, nothing happens.
        /// </summary>
        public void HidePanel<T>() where T : UIPanelView
        {
            var foundPanel = GetVisiblePanel<T>();
            if (foundPanel != null)
            {
                foundPanel.Hide();
            }
        }

        public void HidePanelWithChilds<T>() where T : UIPanelView
        {
            var foundPanel = GetVisiblePanel<T>();
            if (foundPanel == null)
                return;
            HideChildPanel(foundPanel);
        }

        /// <summary>
        /// Hides visible Child panels found under this panel first, then hides the panel itself
        /// once the last of them has fired `OnHide`. The counter is captured by every handler, so
        /// with three children the parent hides on the third callback. With no visible children,
        /// the panel hides at once.
        /// </summary>
        private void HideChildPanel(UIPanelView panel)
        {
            var panels = panel.GetComponentsInChildren<UIPanelView>();
            var children = panels
                .Where(p => p.Visible && p.PanelType == PanelType.Child)
                .ToList();
            if (children.Count == 0)
            {
                panel.Hide();
                return;
            }
            int childCount = children.Count;
            foreach (var child in children)
            {
                child.OnHide.AddOnce(p =>
                {
                    if (--childCount == 0)
                    {
                        panel.Hide();
                    }
                });
                child.Hide();
            }
        }

        /// <summary>
        /// `Initialize` always runs before `Show`. Panels that `CheckForPanelQueue` marks are shown
        /// immediately only while just default panels are visible; otherwise they wait in the
        /// queue. All other panels are shown at once.
        /// </summary>
        public void ShowPanel<T>(object param = null) where T : UIPanelView
        {
            var foundPanel = GetPanelImpl<T>();
            if (foundPanel == null)
            {
                return;
            }

            if (CheckForPanelQueue(foundPanel))
            {
                if (IsVisibleOnly(DefaultOnlyVisible))
                {
                    foundPanel.Initialize(param);
                    foundPanel.Show();
                }
                else
                {
                    AddPanelToQueue(foundPanel, param);
                }
            }
            else
            {
                foundPanel.Initialize(param);
                foundPanel.Show();
            }
        }

        /// <summary>
        /// Keeps the queue from growing with repeats. A nano gems popup reuses any queued nano gems
        /// entry via `UpdateSettings`. An Fx popup whose same instance is already queued is dropped
        /// along with its new parameter. Any other panel is appended, even if already queued.
        /// </summary>
        private void AddPanelToQueue(UIPanelView panel, object param = null)
        {
            if (panel is Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup.NanoGemsPopupView)
            {
                foreach (var panelSetting in _panelsInQueue)
                {
                    if(panelSetting.Panel is Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup.NanoGemsPopupView)
                    {
                        panelSetting.UpdateSettings(param);
                        return;
                    }
                }
                _panelsInQueue.Enqueue(new NanoGemsPanelSettings(panel, param));
            }
            else if (panel is FxPopUpPanelView)
            {
                foreach(var panelSetting in _panelsInQueue)
                {
                    if(panelSetting.Panel is FxPopUpPanelView
                        && panelSetting.Panel.Equals(panel))
                    {
                        return;
                    }
                }
                _panelsInQueue.Enqueue(new UIPanelSettings(panel, param));


            }
            else
            {
                _panelsInQueue.Enqueue(new UIPanelSettings(panel, param));
            }
        }


        /// <summary>
        /// Exact type comparison; true when no panels are visible.
        /// </summary>
        private bool IsVisibleOnly(ICollection<Type> panelTypes)
        {
            return _visiblePanels.TrueForAll(p => panelTypes.Contains(p.GetType()));
        }

        /// <summary>
        /// Decides which panels must wait for a clear screen. Fx popups wait unless the top panel
        /// is the order desk and the popup's FxType is OrderDesk, in which case they show over it
        /// directly. Level-up and nano gems popups always wait, and every other panel never does.
        /// </summary>
        private bool CheckForPanelQueue(UIPanelView panel)
        {

            if(panel is FxPopUpPanelView)
            {
                var fxPanel = (FxPopUpPanelView)panel;
                var topPanel = GetTopPanel();

                return !(topPanel is OrderDeskPanelView && fxPanel.FxType == FxPanelType.OrderDesk);
            }
            else if(panel is AllaVex.Engine.UI.Views.LevelUpPanel.LevelUpPanelView)
            {
                return true;

            }
            else if(panel is Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup.NanoGemsPopupView)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Shows at most one queued panel per call; the next one is tried on the following hide
        /// signal.
        /// </summary>
        private void TryShowPanelFromQueue()
        {
            if (_panelsInQueue.Count > 0 &&
                IsVisibleOnly(DefaultOnlyVisible))
            {
                var panelSetting = _panelsInQueue.Dequeue();

                UIPanelView panel = panelSetting.Panel;

                panel.Initialize(panelSetting.Parameters);
                panel.Show();

                panel.OnHide.AddOnce(panelView =>
                {
                    if (IsAllPanelsClosed)
                        _signalOnAllPanelsHide.Dispatch();
                });
            }
        }

        /// <summary>
        /// Finds the TopLevel ancestor, shows it, and only after its `OnShown` fires searches below
        /// it for the target. If the ancestor chain breaks before a TopLevel panel, nothing is
        /// shown.
        /// </summary>
        public void ShowPanelWithParents<T>() where T : UIPanelView
        {
            var targetPanel = GetPanelImpl<T>();
            if (targetPanel == null)
            {
                return;
            }

            var parent = GetParentPanel(targetPanel);
            if (parent == null)
            {
                return;
            }

            parent.OnShown.AddOnce(view =>
            {
                ShowChildPanel(parent, targetPanel);
            });
            parent.Show();
        }

        /// <summary>
        /// Depth-first search over child transforms. A transform without a `UIPanelView` is skipped
        /// along with its whole subtree, so the target must be reachable through a chain of panels.
        /// </summary>
        private void ShowChildPanel(UIPanelView panel, UIPanelView target)
        {
            if (panel == null)
            {
                return;
            }
            for (var i = 0; i < panel.transform.childCount; i++)
            {
                var childPanel = panel.transform.GetChild(i).GetComponent<UIPanelView>();
                if (childPanel == null)
                {
                    continue;
                }
                if (childPanel == target)
                {
                    childPanel.Show();
                    return;
                }
                ShowChildPanel(childPanel, target);
            }
        }

        /// <summary>
        /// Walks up the transform parents while each has a `UIPanelView`. Returns the first
        /// TopLevel panel found, or null if a parent is missing or carries no panel.
        /// </summary>
        private UIPanelView GetParentPanel(UIPanelView child)
        {
            if (child == null || child.PanelType == PanelType.TopLevel)
            {
                return child;
            }
            var parentTransform = child.transform.parent;
            if (parentTransform == null)
            {
                return null;
            }
            var parentPanel = parentTransform.GetComponent<UIPanelView>();
            if (parentPanel == null)
            {
                return null;
            }
            return GetParentPanel(parentPanel);
        }

        /// <summary>
        /// Hides panels one at a time from the top, waiting for each `OnHide` before hiding the
        /// next, so hide animations play in sequence. Unlike `HideAllPanelsWithoutAnimation`, this
        /// does not skip the HUD.
        /// </summary>
        public void HideAllPanels()
        {
            var lastPanel = GetLastPanel(_visiblePanels);
            if (lastPanel != null)
            {
                lastPanel.OnHide.AddOnce(p =>
                {
                    this.HideAllPanels();
                });

                lastPanel.Hide();
            }
        }

        /// <summary>
        /// Same sequential hiding, but it stops when the given panel is on top. If that panel is
        /// not visible, everything gets hidden.
        /// </summary>
        public void HideAllPanelsWithAnimation(UIPanelView panel)
        {
            var lastPanel = GetLastPanel(_visiblePanels);
            if (lastPanel == panel)
            {
                return;
            }

            if (lastPanel != null)
            {
                lastPanel.OnHide.AddOnce(p =>
                {
                    this.HideAllPanelsWithAnimation(panel);
                });

                lastPanel.Hide();
            }

        }

        /// <summary>
        /// Iterates a copy, so the visible list can change during the loop without breaking the
        /// enumeration. The HUD is left visible.
        /// </summary>
        public void HideAllPanelsWithoutAnimation()
        {
            foreach (var panel in _visiblePanels.ToList())
            {
                if (panel is Scripts.Engine.UI.Views.Hud.HudView)
                    continue;

                panel.Hide();
            }
        }

        public UIPanelView GetVisiblePanel<T>() where T : UIPanelView
        {
            foreach (var panel in _visiblePanels)
            {
                if (panel is T)
                {
                    return panel;
                }
            }
            return null;
        }

        public UIPanelView GetTopPanel()
        {
            return GetLastPanel(_visiblePanels);
        }

        /// <summary>
        /// Returns null for an empty list.
        /// </summary>
        private UIPanelView GetLastPanel(List<UIPanelView> panelList)
        {
            return panelList.Count > 0 ? panelList[panelList.Count - 1] : null;
        }

        /// <summary>
        /// Matches subclasses of `T`; the `Type` overload below matches only the exact runtime
        /// type.
        /// </summary>
        private T GetPanelImpl<T>() where T : UIPanelView
        {
            foreach (var panel in _panels)
            {
                if (panel is T)
                {
                    return panel as T;
                }
            }
            return null;
        }

        private UIPanelView GetPanelImpl(Type targetPanelType)
        {
            foreach (var panel in _panels)
            {
                if (panel.GetType() == targetPanelType)
                {
                    return panel;
                }
            }
            return null;
        }
    }
}
