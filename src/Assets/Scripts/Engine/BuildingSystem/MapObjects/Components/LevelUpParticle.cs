/*
 * Pooled object whose SetLooker aims the MapObjectLooker, which Awake caches from the same
 * GameObject, at a given map object view.
 */
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.Engine.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
	public class AoeHiglightParticle : GameObjectPullable
	{
		private MapObjectLooker _looker;

		private void Awake()
		{
			_looker = GetComponent<MapObjectLooker>();
		}

		public void SetLooker(MapObjectView target)
		{
			_looker.Target = target;
		}
	}
}
