/*
 * Base panel for the tutorial highlight veil. LookAtUIObject picks the highlight target, stores
 * the veil parameters, tints every veil image and the shared blocker image, and shows the hand
 * pointer for the requested mode. Subclasses override LookAtUIObject to place the cutout, and in
 * their Update they reposition it from _targetHighlight and _targetVeilParams. Enabling the panel
 * hides and resets the pointer and subscribes to five camera signals; disabling it does the
 * reverse.
 */
using AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using strange.extensions.injector.api;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UI.Core.Views;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialLookAtController : UIPanelView
    {
        /// <summary>
        /// Added to the cutout size computed by subclasses.
        /// </summary>
        [SerializeField]
        protected    Vector2     _padding;
#region UI components

        [SerializeField]
        protected    PointerSet          _pointerSet;
        /// <summary>
        /// Veil images. Element 0 is treated differently by SetLookerColliders.
        /// </summary>
        [SerializeField]
        protected    List<Image>         _colorImages;
        protected    RectTransform       _cachedRectTransform;
        /// <summary>
        /// Object tracked by subclass Update each frame; it stays null until LookAtUIObject runs.
        /// </summary>
        protected    GameObject          _targetHighlight;
        /// <summary>
        /// A 75% opaque black, used instead of the params tint when the build setting
        /// ShowLookerTouchZone is on.
        /// </summary>
        public       Color               ColorBlack = new Color(0, 0, 0, 0.75f);

#endregion

		[Inject]	public IBuildSettings jBuildSettings {get;set;}
		[Inject]	public ITutorialViewSharedControls jTutorialViewSharedControls {get;set;}


		[Inject]	public SignalOnCameraSwiped jSignalOnSwipeCamera{get;set;}
		[Inject]	public InertiaCameraSignal jInertiaOnSwipeCamera{get;set;}
		[Inject]	public ZoomCameraSignal jSignalOnZoomCamera{get;set;}
		[Inject]	public SignalOnAutoZoomCamera jSignalOnAutoZoomCamera{get;set;}
		[Inject]	public SignalOnAutoSwipeCamera jSignalOnAutoSwipeCamera{get;set;}

        /// <summary>
        /// Replaced by LookAtUIObject; its PointerMode is rewritten by UpdateArrow, which steers
        /// the subclasses' drag-target placement.
        /// </summary>
        protected VeilParams _targetVeilParams = VeilParams.Default;

        public void      SetLookerColliders(bool enabled)
        {
            // Starting at 1 leaves the first image's raycast flag untouched, so a list of zero or
            // one image changes nothing.
            for (int i = 1; i < _colorImages.Count; i++)
            {
                _colorImages[i].raycastTarget = enabled;
            }
        }

        public virtual void LookAtUIObject(GameObject objectToHighlight, VeilParams param = null)
        {
            param = param ?? VeilParams.Default;
            ButtonTapArea tapArea = objectToHighlight.GetComponent<ButtonTapArea>();
            // A ButtonTapArea's area rect becomes the highlight when present. Otherwise the object
            // itself is used.
            _targetHighlight = tapArea != null ? tapArea.AreaRectTransform.gameObject : objectToHighlight;
            _targetVeilParams = param;

            // Every veil image and the blocker image get the same colour. Because the blocker
            // assignment sits inside the loop, an empty list leaves the blocker image's colour
            // unchanged.
            for (int i = 0; i < _colorImages.Count; ++i)
            {
                if (jBuildSettings.ShowLookerTouchZone)
                {
                    jTutorialViewSharedControls.FullBlockerGUI.BlockerImage .color = ColorBlack;
                    _colorImages[i].color = ColorBlack;
                }
                else
                {
                    jTutorialViewSharedControls.FullBlockerGUI.BlockerImage.color = param.TintColor;
                    _colorImages[i].color = param.TintColor;
                }
            }
            

            _pointerSet.ShowPointer(param.PointerMode);
        }

        /// <summary>
        /// Both branches show the pointer. Stored params additionally record the mode, so later
        /// repositioning uses it.
        /// </summary>
        public virtual void UpdateArrow(PointerMode mode)
        {
            if (_targetVeilParams != null)
            {
                _targetVeilParams.PointerMode = mode;
                _pointerSet.ShowPointer(mode);
            }
            else
            {
                _pointerSet.ShowPointer(mode);
            }
        }


#region UnityMethods
        /// <summary>
        /// Looked up lazily once and then reused.
        /// </summary>
        protected RectTransform CachedRectTransform
        {
            get
            {

                if (_cachedRectTransform == null)
                {
                    _cachedRectTransform = GetComponent<RectTransform>();
                }

                return _cachedRectTransform;
            }
        }







        private void OnEnable()
        {
           // The pointer starts hidden and collapsed onto its base each time the panel is enabled.
           _pointerSet.HideAndResetPositions();

			jSignalOnSwipeCamera.AddListener(OnSwipeCamera);
			jInertiaOnSwipeCamera.AddListener(InertiaOnSwipeCamera);
			jSignalOnZoomCamera.AddListener(OnZoomCamera);
			jSignalOnAutoZoomCamera.AddListener(OnAutoZoomCamera);
			jSignalOnAutoSwipeCamera.AddListener(OnAutoSwipeCamera);
        }

        private void OnDisable()
        {
            // Removals mirror OnEnable exactly, so no camera handler stays attached while the
            // panel is disabled.
            _pointerSet.HideAndResetPositions();
			jSignalOnSwipeCamera.RemoveListener(OnSwipeCamera);
			jInertiaOnSwipeCamera.RemoveListener(InertiaOnSwipeCamera);
			jSignalOnZoomCamera.RemoveListener(OnZoomCamera);
			jSignalOnAutoZoomCamera.RemoveListener(OnAutoZoomCamera);
			jSignalOnAutoSwipeCamera.RemoveListener(OnAutoSwipeCamera);
        }

        /// <summary>
        /// All five camera handlers ignore their arguments and call HideAndShowHandIfNeed.
        /// </summary>
        private void OnAutoSwipeCamera(Vector3F arg1, CameraSwipeMode arg2, float arg3, bool arg4)
        {
            HideAndShowHandIfNeed();
        }

        private void OnAutoZoomCamera(float arg1, float arg2, bool arg3)
        {
            HideAndShowHandIfNeed();
        }

        private void OnZoomCamera(float obj)
        {
            HideAndShowHandIfNeed();
        }

        private void InertiaOnSwipeCamera(Vector3F obj)
        {
            HideAndShowHandIfNeed();
        }

        private void OnSwipeCamera(Vector3F obj)
        {
            HideAndShowHandIfNeed();
        }

        private void HideAndShowHandIfNeed()
        {
        }

        /// <summary>
        /// Hides the pointer, waits three frames (each yield null is one frame), then shows it
        /// without resetting positions.
        /// </summary>
        private IEnumerator HideAndShowHandCoroutine()
        {
            _pointerSet.Hide();

            for (int i = 0; i < 3; i++)
            {
                yield return null;
            }

            _pointerSet.Show();
        }
#endregion
    }
}
