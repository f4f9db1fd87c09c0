/*
 * Frames a 3D map object. The corners of its mesh's local bounds at minimum z are moved to world
 * space and projected through the main camera. They are then mapped into CanvasRect coordinates
 * centred on the canvas middle and widened by the veil offsets and Padding. Update refits the box
 * every frame while active, so it follows camera movement.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialLookAtMapObject : TutorialLookAtController
{
	[Inject]
	public IDebug jDebug { get; set; }

	public RectTransform CanvasRect;

	public override void LookAtUIObject(GameObject objectToHighlight, VeilParams param)
	{
		base.LookAtUIObject(objectToHighlight, param);
		SetPosition(objectToHighlight, param);
	}

	private void SetPosition(GameObject objectToHighlight, VeilParams param)
	{
		var mainCamera = Camera.main;

		// The target must carry a MapObjectView with a cached MeshFilter.
		var go = objectToHighlight.GetComponent<MapObjectView>();
		var mesh = go.CacheMonobehavior.GetCacheComponent<MeshFilter>().mesh;
		var size = mesh.bounds;
		var centr = size.center;
		var ext = size.extents;
		var maxY = centr.y + ext.y;
		var maxX = centr.x + ext.x;
		// Both corners use minimum local z, so only the x and y extents span the box.
		var minZ = centr.z - ext.z;

		var maxWorld = go.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(maxX, maxY, minZ));
		var minWorld = go.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(centr.x - ext.x, centr.y - ext.y, minZ));

		var minViewPort = mainCamera.WorldToViewportPoint(minWorld);
		var maxViewPort = mainCamera.WorldToViewportPoint(maxWorld);

		var minScreenPos = GetScreenPos(minViewPort, CanvasRect) - param.OffsetMin;
		var maxScreenPos = GetScreenPos(maxViewPort, CanvasRect) + param.OffsetMax;

		var widthHeight = maxScreenPos - minScreenPos;


		CachedRectTransform.anchoredPosition = minScreenPos + widthHeight / 2;

		CachedRectTransform.sizeDelta = new Vector2(widthHeight.x, widthHeight.y) + Padding;
	}

	private Vector2 GetScreenPos(Vector3 viewPortPos, RectTransform canvasRect)
	{
		// Example: a canvas height of 600 and a viewport y of 1 give 300, the top edge measured
		// from the centre.
		return new Vector2(
			viewPortPos.x * canvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f,
			viewPortPos.y * canvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
	}
	protected override void Update()
	{
		base.Update();

		if (CacheMonobehavior.CachedGameObject.activeSelf && TargetHighlight != null)
			SetPosition(TargetHighlight, TargetVeilParams);

	}
}
