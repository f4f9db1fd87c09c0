/*
 * Pool-aware MonoBehaviour. OnPop and OnPush turn both the component and its GameObject on and
 * off. FreeObject hands the object back to the pool that created it, or destroys it when it has
 * none. Clone instantiates a copy, which the pool uses to grow.
 */
namespace Assets.LanraRa.Utilities.Pulls
{
	using UnityEngine;

	public class GameObjectPullable : MonoBehaviour, IPullableObject, System.ICloneable
	{
		private GameObject _cacheGameObject;

		public virtual GameObject CacheGameObject
		{
			get
			{
				return this._cacheGameObject ?? (this._cacheGameObject = this.gameObject);
			}
		}

		public virtual object Clone()
		{
			return Instantiate(this) as GameObjectPullable;
		}

		public virtual IObjectsPull pullSource
		{
			get; set;
		}

		public virtual void OnPop()
		{
			// This == null uses Unity's overloaded equality, so it is true after the GameObject
			// has been destroyed even though the reference is still cached.
			if (this.CacheGameObject == null)
			{
				Debug.LogWarning("Can't get gameObject, seems to object has been destroyed just now");
				return;
			}

			this.enabled = true;
			this.CacheGameObject.SetActive(true);
		}

		public virtual void OnPush()
		{
			if (this.CacheGameObject == null)
			{
				Debug.LogWarning("Can't get gameObject, seems to object has been destroyed just now");
				return;
			}

			this.enabled = false;
			this.CacheGameObject.SetActive(false);
		}

		/// <summary>
		/// pullSource is set by MObjectsPull on every clone it makes, so pooled objects go back to
		/// their pool instead of being destroyed.
		/// </summary>
		public virtual void FreeObject()
		{
			if (this.pullSource != null)
			{
				this.pullSource.PushInstance(this);
			}
			else
			{
				this.DestroyObject();
			}
		}

		public virtual void DestroyObject()
		{
			Destroy(this.gameObject);
		}
	}
}
