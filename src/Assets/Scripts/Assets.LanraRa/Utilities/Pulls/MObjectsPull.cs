/*
 * Stack-based object pool built around one prototype. An InstanitePull overload must run first to
 * set the prototype and create the stack; it can also fill the stack ahead of time with clones.
 * GetInstance pops a stored instance, or clones a new one when the pool is extendable, and calls
 * OnPop. PushInstance calls OnPush and stores each instance only once. Every clone gets pullSource
 * set to this pool, so GameObjectPullable.FreeObject returns it here. ClearPull destroys only the
 * instances currently stored.
 */
namespace Assets.LanraRa.Utilities.Pulls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class MObjectsPull : IObjectPullWithLevel, IObjectsPull
	{
		private Stack<IPullableObject> pull;

		private IPullableObject objectPrototype;
		private bool _isInstantiateed;
		private bool _isExtendable = true;

		public MObjectsPull()
		{
		}

		public bool IsExtendable
		{
			get
			{
				return this._isExtendable;
			}

			set
			{
				this._isExtendable = value;
			}
		}

		public bool IsInstantiateed
		{
			get
			{
				return this._isInstantiateed;
			}
		}

		public void InstanitePull(IPullableObject objectPrototype)
		{
			this.objectPrototype = objectPrototype;
			this.pull = new Stack<IPullableObject>();
			this._isInstantiateed = true;
		}

		public void InstanitePull(IPullableObject objectPrototype, int preinstancesCount)
		{
			this.objectPrototype = objectPrototype;
			this.pull = new Stack<IPullableObject>();
			for (var i = 0; i < preinstancesCount; i++)
			{
				var instance = this.objectPrototype.Clone() as IPullableObject;
				instance.pullSource = this;
				this.PushInstance(instance);
			}

			this._isInstantiateed = true;
		}

		/// <summary>
		/// Pushing is put off to the next frame by a coroutine, so within this frame the clones are
		/// not yet in the stack. A GetInstance call in that window finds the stack empty and
		/// clones, or throws if the pool is not extendable, even though IsInstantiateed already
		/// reads true.
		/// </summary>
		public void InstanitePull(IPullableObject objectPrototype, int preinstancesCount, MonoBehaviour courutineStarter)
		{
			this.objectPrototype = objectPrototype;
			this.pull = new Stack<IPullableObject>();

			var objs = new List<IPullableObject>();

			for (var i = 0; i < preinstancesCount; i++)
			{
				var instance = this.objectPrototype.Clone() as IPullableObject;
				instance.pullSource = this;

				objs.Add(instance);
			}

			// GetComponent<MonoBehaviour> returns the first MonoBehaviour on that GameObject, and
			// that component runs the coroutine.
			courutineStarter.GetComponent<MonoBehaviour>().StartCoroutine(this.EPushingInstances(objs));

			this._isInstantiateed = true;
		}

		private IEnumerator EPushingInstances(List<IPullableObject> objects)
		{
			// Yielding null waits one frame before the pushes run.
			yield return null;
			foreach (var obj in objects)
			{
				this.PushInstance(obj);
			}
		}

		public void InstanitePull(IPullableObject objectPrototype, int preinstancesCount, bool isExtendable)
		{
			this.objectPrototype = objectPrototype;
			this.pull = new Stack<IPullableObject>();
			for (var i = 0; i < preinstancesCount; i++)
			{
				var instance = this.objectPrototype.Clone() as IPullableObject;
				instance.pullSource = this;
				this.PushInstance(instance);
			}

			this.IsExtendable = isExtendable;
			this._isInstantiateed = true;
		}

		/// <summary>
		/// With preinstancesCount 2 and IsExtendable false, the third call without a push in
		/// between throws.
		/// </summary>
		public IPullableObject GetInstance()
		{
			IPullableObject obj = null;
			if (this.pull.Count > 0)
			{
				obj = this.pull.Pop();
			}
			else if (this.IsExtendable)
			{
				obj = this.objectPrototype.Clone() as IPullableObject;
				obj.pullSource = this;
			}

			if (obj != null)
			{
				obj.OnPop();
				return obj;
			}

			throw new Exception("Pull is empty and not extendable!");
		}

		/// <summary>
		/// OnPush runs even for an instance that is already stored, so pushing it twice only
		/// deactivates it again. Contains scans the whole stack.
		/// </summary>
		public void PushInstance(IPullableObject instance)
		{
			instance.OnPush();
			if (this.pull.Contains(instance))
			{
				return;
			}

			this.pull.Push(instance);
		}

		/// <summary>
		/// Destroys only what is in the stack; instances that are handed out are not tracked here.
		/// </summary>
		public void ClearPull()
		{
			if (this.pull != null)
			{
				foreach (var obj in this.pull)
				{
					obj.DestroyObject();
				}

				this.pull.Clear();
			}
		}

		public int Level
		{
			get; set;
		}
	}
}
