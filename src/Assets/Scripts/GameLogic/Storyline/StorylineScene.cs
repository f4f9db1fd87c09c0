/*
 * Plays one storyline scene as a chain of Spine animations on track 0 and signals OnComplete when
 * the last one ends. PlayScene sets the first configured animation, queues the rest with their
 * delays and maps each track entry to its config. Animation events activate the configured extra
 * objects, and entries marked IsDisabledAfterComplete deactivate them when their animation
 * completes.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.Engine.Storyline
{
    public class StorylineScene : MonoBehaviour {

		[SerializeField] private SkeletonAnimation _skeletonAnimation;

		[SerializeField] private List<SceneAnimationsConfig> _animations;

		public Signal<StorylineScene> OnComplete = new Signal<StorylineScene>();

		/// <summary>
		/// Lets the event and complete callbacks find the config of the entry that fired. It holds
		/// only the entries from the latest PlayScene.
		/// </summary>
		private Dictionary<TrackEntry, SceneAnimationsConfig> _tracks = new Dictionary<TrackEntry, SceneAnimationsConfig>();

		private TrackEntry _lastAnimEntry;

		public void PlayScene()
		{
			// An empty list throws before any state is touched.
			if (_animations.Count == 0)
				throw new IndexOutOfRangeException("Animations list is empty");

			_lastAnimEntry = null;
			_tracks.Clear();

			
			// SetAnimation replaces whatever is on track 0. Passing false plays each animation
			// once.
			_lastAnimEntry = _skeletonAnimation.state.SetAnimation(0, _animations[0].AnimationName, false);

			_tracks.Add(_lastAnimEntry, _animations[0]);
			SubscribeCustomEvenets(_animations[0]);

			for (int i = 1; i < _animations.Count; i++)
			{
				var config = _animations[i];
				// Queued after the previous entry, using that config's Delay. After the loop,
				// _lastAnimEntry is the final entry.
				_lastAnimEntry = _skeletonAnimation.state.AddAnimation(0, config.AnimationName, false, config.Delay);
				_tracks.Add(_lastAnimEntry, config);
				SubscribeCustomEvenets(config);
			}

			_skeletonAnimation.state.Complete += OnCompleteCallback;
		}

		private void SubscribeCustomEvenets(SceneAnimationsConfig sceneAnimationsConfig)
		{
			// Entries without event objects never get the event handler.
			if (sceneAnimationsConfig.EventObjects != null && sceneAnimationsConfig.EventObjects.Count > 0)
				_lastAnimEntry.Event += CustomAnimEventCallback;
		}

		private void CustomAnimEventCallback(TrackEntry trackEntry, Spine.Event @event)
		{
			SceneAnimationsConfig config = _tracks[trackEntry];
			for (int i = 0; i < config.EventObjects.Count; i++)
			{
				EventObjects objects = config.EventObjects[i];
				// Matching is by event name, so every item sharing that name is activated.
				if (objects.EventName == @event.Data.name)
				{
					SetActiveObjectsInAnimation(objects.AdditionalObjects, true);
				}
			}
		}

		private static void SetActiveObjectsInAnimation(List<GameObject> gos, bool isActive)
		{
			for (var i = 0; i < gos.Count; i++)
			{
				gos[i].SetActive(isActive);
			}
		}

		private void OnCompleteCallback(TrackEntry trackEntry)
		{
			SceneAnimationsConfig config = _tracks[trackEntry];
			for (int i = 0; i < config.EventObjects.Count; i++)
			{
				EventObjects objects = config.EventObjects[i];
				if (objects.IsDisabledAfterComplete)
				{
					SetActiveObjectsInAnimation(config.EventObjects[i].AdditionalObjects, false);
				}
			}
			trackEntry.Event -= CustomAnimEventCallback;
			trackEntry.Complete -= OnCompleteCallback;
			// Only the final queued entry ends the scene; earlier entries just clean up their
			// objects and handlers.
			if (_lastAnimEntry == trackEntry)
			{
				_lastAnimEntry = null;
				OnComplete.Dispatch(this);
			}
		}

		#region Structs
		[Serializable]
		public struct SceneAnimationsConfig
		{
			public string AnimationName;
			public float Delay;
			public List<EventObjects> EventObjects;
		}

		[Serializable]
		public struct EventObjects
		{
			public string EventName;
			public List<GameObject> AdditionalObjects;
			public bool IsDisabledAfterComplete;
		}
		#endregion
	}

}
