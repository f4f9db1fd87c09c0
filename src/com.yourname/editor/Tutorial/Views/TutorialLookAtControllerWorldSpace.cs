/*
 * Frames a RectTransform target by projecting its world corners through the main camera into
 * viewport space. It then maps them into CanvasRect coordinates centred on the canvas middle and
 * widens the box by the veil offsets and Padding. Update refits the box every frame while active.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialLookAtControllerWorldSpace : TutorialLookAtController
{
	[Inject]
	public IDebug jDebug { get; set; }

	public RectTransform CanvasRect;

	private Vector3[] coners = new Vector3[4];

	public override void LookAtUIObject(GameObject gameObjectToLook, VeilParams param)
	{
		base.LookAtUIObject(gameObjectToLook, param);
		SetPos(gameObjectToLook, param);
	}

	private void SetPos(GameObject gameObjectToLook, VeilParams param)
	{
		var mainCamera = Camera.main;
		var go = gameObjectToLook.GetComponent<RectTransform>();

		// Corner 0 is bottom-left and corner 2 is top-right, which together bound the rect.
		go.GetWorldCorners(coners);

		var minWorld = coners[0];
		var maxWorld = coners[2];
		var minViewPort = mainCamera.WorldToViewportPoint(minWorld);
		var maxViewPort = mainCamera.WorldToViewportPoint(maxWorld);

		var minScreenPos = GetScreenPos(minViewPort, CanvasRect) - param.OffsetMin;
		var maxScreenPos = GetScreenPos(maxViewPort, CanvasRect) + param.OffsetMax;

		var size = maxScreenPos - minScreenPos;

		// Centres the box between its corners and sizes it by their difference.
		CachedRectTransform.anchoredPosition = minScreenPos + size / 2;
		CachedRectTransform.sizeDelta = new Vector2(size.x, size.y) + Padding;
	}

	private Vector2 GetScreenPos(Vector3 viewPortPos, RectTransform canvasRect)
	{
		// Example: a canvas width of 1000 and a viewport x of 0.5 give 0, the centre; a viewport x
		// of 0 gives -500.
		return new Vector2(
			viewPortPos.x * canvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f,
			viewPortPos.y * canvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
	}

	protected override void Update()
	{
		base.Update();

		if (CacheMonobehavior.CachedGameObject.activeSelf && TargetHighlight != null)
			SetPos(TargetHighlight, TargetVeilParams);
	}

}
