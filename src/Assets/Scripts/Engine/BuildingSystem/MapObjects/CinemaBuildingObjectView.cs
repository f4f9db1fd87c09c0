/*
 * Cinema building view that keeps a video ad requested in the background and refreshes its
 * attention marker when the ad wrapper reports a change. AddListeners starts a coroutine that,
 * every AdRequestRepeatingTime seconds, asks for a video when none is available. RemoveListeners
 * stops that loop, unhooks the signals and frees the attention view. Tapping the building opens
 * the cinema panel, and tapping its attention marker goes through the generic map-object tap.
 */
using System.Collections;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    public class CinemaBuildingObjectView : AMapBuildingView
    {
        /// <summary>
        /// Replaced in Start with the build settings' UpdateFiberVideoFrequency and used as the
        /// pause between ad checks.
        /// </summary>
        public float AdRequestRepeatingTime;

        /// <summary>
        /// Handle kept so RemoveListeners can stop the ad loop; it is null when no loop was started
        /// or after it is stopped.
        /// </summary>
        private Coroutine _videoAdCoroutine;

        [Inject]
        public IAdsWrapper AdsWrapper { get; set; }

        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public SignalOnCinenaAttentionTap jCinemaAttentionTapSignal { get; set; }

        protected override void Start()
        {
            base.Start();
            AdRequestRepeatingTime = jBuildSettings.UpdateFiberVideoFrequency;
        }


        protected override void AddListeners()
        {
            base.AddListeners();
            AdsWrapper.VideoEnabled.AddListener(VideoStusChanged);
            AdsWrapper.VideoVatching.AddListener(VideoStusChanged);
            jCinemaAttentionTapSignal.AddListener(OnCinemaAttentionTap);
            // Each call starts a new loop and overwrites the stored handle.
            _videoAdCoroutine = StartCoroutine(GetVideoAd());
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            AdsWrapper.VideoEnabled.RemoveListener(VideoStusChanged);
            AdsWrapper.VideoVatching.RemoveListener(VideoStusChanged);
            jCinemaAttentionTapSignal.RemoveListener(OnCinemaAttentionTap);
            if (_videoAdCoroutine != null)
            {
                StopCoroutine(_videoAdCoroutine);
                _videoAdCoroutine = null;
            }
            AttentionComponent.FreeView(false);
        }

        protected override void OnBuildingTap()
        {
            jUIManager.ShowPanel<CinemaPanelView>(null);
        }

        /// <summary>
        /// The bool and no-argument overloads let each ad signal bind to this handler; the argument
        /// is ignored.
        /// </summary>
        private void VideoStusChanged(bool adAvailable)
        {
            ShowAttentionIfNeeded();
        }

        private void VideoStusChanged()
        {
            ShowAttentionIfNeeded();
        }

        private void OnCinemaAttentionTap()
        {
            OnMapObjectViewTap();
        }
        private IEnumerator GetVideoAd()
        {
            // Runs until it is stopped by StopCoroutine or until Unity halts it when the object is
            // disabled or destroyed.
            while (true)
            {
                if (!AdsWrapper.IsVideoAdAvailable)
                {
                    AdsWrapper.RequestEnabledVideo();
                }
                yield return new WaitForSeconds(AdRequestRepeatingTime);
            }
        }
    }
}
