/*
 * Plays storyline prefabs from _scenesList in order, one instance at a time under _spawnObject.
 * PlayStory sizes and enables the camera, hides the loader panel and shows the skip control. Each
 * finished scene is destroyed and the next one loaded. After the last scene, or on SkipStory, the
 * camera is disabled, the loader panel restored, the skip control hidden and
 * SignalOnStorylineCompleted dispatched.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.Engine.Storyline
{
	public class StorylineManagerView : View
	{
		private CacheMonobehavior _cacheMonobehavior;
		/// <summary>
		/// Created lazily, so it works even before this view's own setup runs.
		/// </summary>
		public CacheMonobehavior CacheMonobehavior => _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));

		[SerializeField] private float _tabledCameraSize;
		[SerializeField] private float _phoneCameraSize;

		[SerializeField] private List<string> _scenesList;
		[SerializeField] private GameObject _spawnObject;
		[SerializeField] private GameObject loaderPanel;
		[SerializeField] private GameObject _skipStoryline;

		private int _currentSceneIndex = 0;
		private StorylineScene _currentLoadedScene;

		[Inject]
		public SignalOnStorylineCompleted SignalOnStorylineCompleted { get; set; }

		public void PlayStory()
		{
			ConfigureCamera();

			_currentSceneIndex = 0;
			PlayScene();
			_skipStoryline.SetActive(true);
		}

		public void SkipStory()
		{
			StorylineCompleted();
		}
		
		private void PlayScene()
		{
			// Needs a non-empty _scenesList; index 0 of an empty list throws.
			_currentLoadedScene = LoadScene(_scenesList[_currentSceneIndex]);
			_currentLoadedScene.OnComplete.AddListener(OnSceneCompleted);
			_currentLoadedScene.PlayScene();
		}

		private void OnSceneCompleted(StorylineScene storylineScene)
		{
			// The listener is detached before destroying, so a removed scene cannot call back into
			// this view.
			storylineScene.OnComplete.RemoveListener(OnSceneCompleted);
			UnloadScene(storylineScene);

			_currentSceneIndex++;
			if (_currentSceneIndex < _scenesList.Count)
			{
				PlayScene();
				return;
			}

			StorylineCompleted();
		}

		private void StorylineCompleted()
		{
			_currentLoadedScene.OnComplete.RemoveListener(OnSceneCompleted);
			UnloadScene(_currentLoadedScene);
			_currentLoadedScene = null;

			var cameraComponent = CacheMonobehavior.GetCacheComponent<Camera>();
			cameraComponent.enabled = false;

			Resources.UnloadUnusedAssets();

			loaderPanel.transform.localScale = Vector3.one;
			_skipStoryline.SetActive(false);
			SignalOnStorylineCompleted.Dispatch();
		}

		private StorylineScene LoadScene(string sceneRef)
		{
			return Instantiate(Resources.Load<StorylineScene>(sceneRef), _spawnObject.transform);
		}

		private void UnloadScene(StorylineScene scene)
		{
			Destroy(scene.gameObject);
			Resources.UnloadUnusedAssets();
		}

		private void ConfigureCamera()
		{
			var cameraComponent = CacheMonobehavior.GetCacheComponent<Camera>();
			// A screen near 4:3 gets _tabledCameraSize; all others get _phoneCameraSize.
			cameraComponent.orthographicSize = IsTabledAspect() ? _tabledCameraSize : _phoneCameraSize;
			cameraComponent.enabled = true;

			loaderPanel.transform.localScale = Vector3.zero;
		}

		private bool IsTabledAspect()
		{
			// Width/height is rounded to two decimals and compared with 1.33. For example,
			// 2048x1536 gives 1.33 (tablet), 1920x1080 gives 1.78 and 16:10 gives 1.6 (both
			// phone).
			return Mathf.Approximately((float)System.Math.Round((float)Screen.width / (float)Screen.height, 2), (float)System.Math.Round(4f / 3f, 2));
		}

	}
}
