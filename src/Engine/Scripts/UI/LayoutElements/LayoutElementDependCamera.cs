/*
 * Scales a LayoutElement's preferred size with camera zoom. Each Update, while the object is
 * active and a camera is injected, the size is interpolated from MinSize to MaxSize by the zoom
 * percent.
 */
using Assets.LanraRa.Utilities;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;

[RequireComponent(typeof(LayoutElement))]
public class LayoutElementDependCamera : View
{
	#region Public

	public Vector2 MinSize;
	public Vector2 MaxSize;

    [Inject] public ICamera jCamera { get; set; }

	#endregion
	////////////////////////////////////////////////
	#region Private

	private CacheMonobehavior _cacheMonobehavior;
	public CacheMonobehavior CacheMonobehavior
	{
		get
		{
			return _cacheMonobehavior ?? ( _cacheMonobehavior = new CacheMonobehavior( this ));
		}
	}
	
	#endregion
	////////////////////////////////////////////////
	#region Method


	protected void Update()
	{
		if( CacheMonobehavior.CachedGameObject.activeSelf && jCamera != null)
		{
			var layoutElement = CacheMonobehavior.GetCacheComponent<LayoutElement>();
			// Vector2.Lerp clamps t to 0..1; for example, Min (100,50), Max (200,100) and zoom 0.5
			// give (150,75).
			var size = Vector2.Lerp( MinSize, MaxSize, jCamera.CurrentZoomPercent);
			layoutElement.preferredWidth = size.x;
			layoutElement.preferredHeight = size.y;
		}	
	}
	
	#endregion
}
