/*
 * Fits the highlight over a UI target by briefly parenting itself to the target, so its anchors
 * can be stretched around it. Update repeats this while active, but only when the target's
 * position or the screen width has changed.
 */
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using UnityEngine;

public class TutorialLookAtControllerOverlay : TutorialLookAtController
{
	private Vector3 _lastGoPosition = Vector3.zero;
	private int _lastScreenWidth;

	public override void LookAtUIObject(GameObject gameObjectToLook, VeilParams param)
	{
		base.LookAtUIObject(gameObjectToLook, param);
		SetPos(gameObjectToLook, param);
	}

	private void SetPos(GameObject gameObjectToLook, VeilParams param)
	{
		if (gameObjectToLook.transform.position != _lastGoPosition || _lastScreenWidth != Screen.width)
		{
			var tempParent = CacheMonobehavior.CachedTransform.parent;
			var tempIndex = CacheMonobehavior.CachedTransform.GetSiblingIndex();

			CacheMonobehavior.CachedTransform.SetParent(gameObjectToLook.transform);
			// Anchors outside 0..1 enlarge the box: an OffsetMin of (0.1, 0.1) puts anchorMin at
			// -0.1, extending ten percent of the target size beyond its corner.
			CachedRectTransform.anchorMin = Vector2.zero - param.OffsetMin;
			CachedRectTransform.anchorMax = Vector2.one + param.OffsetMax;
			CachedRectTransform.anchoredPosition = Vector2.zero;
			CachedRectTransform.sizeDelta = Vector2.zero;
			CachedRectTransform.pivot = Vector2.one/2;
			// SetParent keeps world position by default, so the rect set up under the target keeps
			// its place on screen after returning to the old parent.
			CacheMonobehavior.CachedTransform.SetParent(tempParent);
            // Restores the sibling index so that draw order is unchanged.
            CacheMonobehavior.CachedTransform.SetSiblingIndex(tempIndex);
			CachedRectTransform.localScale = Vector3.one;

			CachedRectTransform.sizeDelta += Padding;
			_lastGoPosition = gameObjectToLook.transform.position;
			_lastScreenWidth = Screen.width;
		}
	}

	protected override void Update()
	{
		base.Update();

		if (CacheMonobehavior.CachedGameObject.activeSelf && TargetHighlight != null)
			SetPos(TargetHighlight, TargetVeilParams);
	}
}
