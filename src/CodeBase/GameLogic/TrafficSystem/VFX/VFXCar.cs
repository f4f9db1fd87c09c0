/*
 * A pooled effect object that plays one randomly chosen clip from Animations on a cached Animation
 * component. It reports completion through SignalOnAnimationEnd when OnAnimationEnd is called.
 * Returning it to the pool stops playback and drops every listener.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.VFX
{
	public class VFXCar : GameObjectPullable
	{
		public List< AnimationClip > Animations = new List< AnimationClip >();

		public Signal< VFXCar >	SignalOnAnimationEnd   = new Signal< VFXCar >();
		
		private CacheMonobehavior				_cacheMonobehavior;
		public  CacheMonobehavior				CacheMonobehavior
		{
			// Created on first access and reused afterwards.
			get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior( this )); }
		}

		/// <summary>
		/// An empty list or a null entry dispatches the end signal at once, so listeners are not
		/// left waiting. The clip is played by name and stops any other playing clip.
		/// </summary>
		public void PlayRandomAnimation()
		{
			AnimationClip randomAnimation = null;

			if ( Animations.Count > 0 )
			{
				randomAnimation = Animations[ Random.Range( 0, Animations.Count ) ];
			}

			if ( randomAnimation != null )
			{
				CacheMonobehavior.GetCacheComponent<Animation>().Play( randomAnimation.name, PlayMode.StopAll );
			}
			else
			{
				OnAnimationEnd();
			}
		}

		/// <summary>
		/// Listeners are cleared before the base push, so the next user of this pooled instance
		/// does not fire the previous owner's handlers.
		/// </summary>
		public override void OnPush()
		{
			CacheMonobehavior.GetCacheComponent< Animation >().Stop();

			SignalOnAnimationEnd.RemoveAllListeners();
			SignalOnAnimationEnd.RemoveAllOnceListeners();

			base.OnPush();
		}

		public void OnAnimationEnd()
		{
			SignalOnAnimationEnd.Dispatch( this );
		}
	}
}
