/*
 * Base tutorial highlight view. It tints the overlay images, shows a single direction arrow, and
 * stores the target and veil parameters that subclasses reposition against in Update.
 * SetLookerColliders turns raycast blocking of the overlay images on or off. When it is off, any
 * shown pop-up or a build-road click dispatches the restart-hint signal, unless the pop-up is of
 * PermittedPanelType. Camera dragging is blocked while colliders are enabled and released in
 * OnDisable.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

public class TutorialLookAtController : UIPanelView
{
	[Inject]
	public ICamera jCamera { get; set; }
	[Inject]
	public SignalOnNeedToRestartHint jSignalOnNeedToRestartHint { get; set; }

	public Button BuildRoadButton;

	protected RectTransform _cachedRectTransform;
	public RectTransform CachedRectTransform
	{
		get
		{
			if (_cachedRectTransform == null)
				_cachedRectTransform = GetComponent<RectTransform>();
			
			return _cachedRectTransform;
		}
	}
	/// <summary>
	/// Holds five serialized arrow objects; ShowArrow keeps at most one of them active and throws
	/// on an unknown mode.
	/// </summary>
	[Serializable]
	public class TutorialArrowSet
	{
		[SerializeField] private GameObject _topLeft;
		[SerializeField] private GameObject _topRight;
		[SerializeField] private GameObject _top;
		[SerializeField] private GameObject _bottomRight;
		[SerializeField] private GameObject _left;

		public void HideAll()
		{
			_topLeft.SetActive(false);
			_topRight.SetActive(false);
			_top.SetActive(false);
			_bottomRight.SetActive(false);
			_left.SetActive(false);
		}

		public void ShowArrow(EArrowMode arrowMode)
		{
			HideAll();

			switch (arrowMode)
			{

				case EArrowMode.Invisible:
					break;
				case EArrowMode.TopLeft:
					_topLeft.SetActive(true);
					break;
				case EArrowMode.TopRight:
					_topRight.SetActive(true);
					break;
				case EArrowMode.Top:
					_top.SetActive(true);
					break;
				case EArrowMode.BottomRight:
					_bottomRight.SetActive(true);
					break;
				case EArrowMode.Left:
					_left.SetActive(true);
					break;
				default:
					throw new ArgumentOutOfRangeException("arrowMode", arrowMode, null);
			}
		}
	}
	public TutorialArrowSet arrows;

	public GameObject TargetHighlight;
	public List<Image> ColorImages;
	public Vector2 Padding = new Vector2(0, 0);
	public List<Image> RestrictedTouchAreaImages;

	protected VeilParams TargetVeilParams = VeilParams.Default;

	private bool _collidersEnabled = true;
	public Type PermittedPanelType = null;

	public void SetLookerColliders(bool value, Type permittedPanelType)
	{
		_collidersEnabled = value;
		PermittedPanelType = permittedPanelType;

		// Starts at index 1, so the first tint image keeps its raycast setting. With three images,
		// only indices 1 and 2 change.
		for (int i = 1; i < ColorImages.Count; i++)
		{
			ColorImages[i].raycastTarget = _collidersEnabled;
        }
		foreach (var touchImage in RestrictedTouchAreaImages)
		{
			touchImage.raycastTarget = _collidersEnabled;
        }

		// Only disabling subscribes; the handlers below unsubscribe both sources when they
		// trigger.
		if (!_collidersEnabled)
		{
			jSignalOnShownPopUpPanel.AddListener(HideArrows);
			if (BuildRoadButton != null)
				BuildRoadButton.onClick.AddListener(HideArrows);
		}
	}

	private void HideArrows(UIPanelView view)
	{
		// A shown pop-up of the permitted type keeps the subscriptions; a null view or no
		// permitted type falls through.
		if  (view != null && PermittedPanelType != null && PermittedPanelType == view.GetType())
			return;

		HideArrows();
	}

	private void HideArrows()
	{
		if (BuildRoadButton != null)
			BuildRoadButton.onClick.RemoveListener(HideArrows);

		jSignalOnShownPopUpPanel.RemoveListener(HideArrows);
		jSignalOnNeedToRestartHint.Dispatch();
    }

    public virtual void LookAtUIObject(GameObject objectToHighlight, VeilParams param)
	{
		jCamera.IsDragBlocked = _collidersEnabled;

		arrows.ShowArrow(param.arrowMode);

		var tapped = objectToHighlight.GetComponent<ButtonTapArea>();

		// A ButtonTapArea on the target supplies the rect to frame instead of the object itself.
		TargetHighlight = tapped != null ? tapped.AreaRectTransform.gameObject : objectToHighlight;

		TargetVeilParams = param;

		foreach (Image image in ColorImages)
			image.color = param.TintColor;
	}

	public virtual void UpdateArrow(EArrowMode mode)
	{
		// Keeps the stored params in step with the arrow being shown.
		if (TargetVeilParams != null)
			TargetVeilParams.arrowMode = mode;

		arrows.ShowArrow(mode);
	}

	/// <summary>
	/// Empty hook that subclasses override to reposition the highlight each frame.
	/// </summary>
	protected virtual void Update()
	{

	}

	public void OnDisable()
	{
		// Releases the drag block set in LookAtUIObject.
		jCamera.IsDragBlocked = false;
	}
}
