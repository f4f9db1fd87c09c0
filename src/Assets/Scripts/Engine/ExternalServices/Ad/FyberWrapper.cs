/*
 * Wraps the Fyber rewarded-video SDK behind IAdsWrapper and keeps at most one ready video ad.
 * Initialize starts the SDK once and subscribes handlers to its static callbacks.
 * RequestEnabledVideo sends one request; the answer arrives later in AdAvailable or in one of the
 * failure callbacks, which cache or clear _videoAd and dispatch VideoEnabled. ShowVideo starts the
 * cached ad after a delay. AdStarted raises VideoVatching, AdFinished raises VideoVatched, and
 * request, show and close events are also reported through the injected analytics signals.
 */
using System.Collections;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using FyberPlugin;
using strange.extensions.signal.impl;
using UnityEngine;

public class FyberWrapper : MonoBehaviour, IAdsWrapper
{
    /// <summary>
    /// Set by Initialize. It blocks a second initialization and makes RequestEnabledVideo a no-op
    /// until it is true.
    /// </summary>
    private bool _isInitialized;
    /// <summary>
    /// True from sending a request until a callback answers it. SetVideoEnabled and
    /// SetVideoDisabled both clear it, so only one request is outstanding at a time.
    /// </summary>
    private bool _videoRequested;

    /// <summary>
    /// The cached ad, or null when none is ready. It is cleared when ShowVideoDelayed starts it,
    /// when AdStarted fires, and on every failure callback.
    /// </summary>
    private Ad _videoAd;
    /// <summary>
    /// Guards the delay window, so several ShowVideo calls during the wait still start only one
    /// coroutine.
    /// </summary>
    private bool _isShowingVideo;

    /// <summary>
    /// Seconds between ShowVideo and starting the ad.
    /// </summary>
    [SerializeField] private float _showVideoDelay = 0.5f;

    private readonly Signal<bool> _videoEnabled = new Signal<bool>();
    private readonly Signal _videoVatching = new Signal();
    private readonly Signal<bool> _videoVatched = new Signal<bool>();

    private readonly Signal _initialized = new Signal();

    [Inject] public SignalOnAdRequestAction jSignalOnAdRequestAction { get; set; }
    [Inject] public SignalOnAdShowAction jSignalOnAdShowAction { get; set; }
    [Inject] public SignalOnAdClosedAction jSignalOnAdClosedAction { get; set; }

    public Settings Settings { get; private set; }

    public Signal Initialized{get { return _initialized; }}

    public Signal<bool> VideoEnabled { get { return _videoEnabled; } }

    public Signal VideoVatching { get { return _videoVatching; } }

    public Signal<bool> VideoVatched { get { return _videoVatched; } }
 
    /// <summary>
    /// Reflects only the cached ad. A pending request still reads false.
    /// </summary>
    public bool IsVideoAdAvailable
    {
        get { return _videoAd != null; }
    }

    /// <summary>
    /// If no ad is cached when the delay ends, nothing starts and no signal is raised.
    /// </summary>
    public void ShowVideo()
    {
        if (_isShowingVideo)
        {
            return;
        }

        StartCoroutine(ShowVideoDelayed());
    }

    private IEnumerator ShowVideoDelayed()
    {
        _isShowingVideo = true;

		yield return new WaitForSeconds(_showVideoDelay);


        // Checked after the wait, because an error callback may have cleared the ad during the
        // delay.
        if (_videoAd != null)
        {
            _videoAd.Start();
            // Cleared right after Start, so the same ad object is never started twice and
            // RequestEnabledVideo may fetch a new one.
            _videoAd = null;
        }

        _isShowingVideo = false;
    }

    public void Initialize(string appId, string userId, string securityToken)
    {
        // Returning early keeps the static callbacks from being subscribed twice, which would run
        // each handler twice per event.
        if (_isInitialized)
        {
            return;
        }

        Debug.Log("Fyber initialize: APP ID: " + appId + ", USER ID: " + userId);
        Settings = Fyber.With(appId)
            .WithUserId(userId)
            .WithSecurityToken(securityToken)
            .Start();

        // NativeError and RequestFail both end a pending request and report the video as disabled,
        // so RequestEnabledVideo can retry.
        FyberCallback.NativeError += s =>
        {
            Debug.Log("FYBER NATIVE ERROR: " + s);
            SetVideoDisabled();
        };

        FyberCallback.RequestFail += error=>
        {
            Debug.Log("FYBER REQUEST ERROR: " + error.Description);
            SetVideoDisabled();
        };

        FyberCallback.AdAvailable += ad =>
        {
            Debug.Log("FYBER AD available: " + ad.AdFormat);

            // Only rewarded videos are cached; other formats are just logged.
            if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
            {
                jSignalOnAdRequestAction.Dispatch(
                    new AdRequestInfo(
                        "Fyber",
                        100,
                        "8.6.0",
                        "8.6.0",
                        "Available",
                        ad.AdFormat.ToString(),
                        1));
                SetVideoEnabled(ad);
            }
        };

        FyberCallback.AdNotAvailable += format =>
        {
            Debug.Log("FYBER AD NOT available: " + format);
            if (format == AdFormat.REWARDED_VIDEO)
            {
                jSignalOnAdRequestAction.Dispatch(
                    new AdRequestInfo(
                        "Fyber",
                        100,
                        "8.6.0",
                        "8.6.0",
                        "Not Available",
                        "REWARDED_VIDEO",
                        1));
                SetVideoDisabled();
            }
        };

        FyberCallback.AdStarted += ad =>
        {
            Debug.Log("FYBER AD started: " + ad.AdFormat);

            jSignalOnAdShowAction.Dispatch(
                new AdShowInfo(
                    "Fyber",
                    "8.6.0",
                    "8.6.0",
                    "Start Ad",
                    ad.AdFormat.ToString()
                ));

            // From here IsVideoAdAvailable is false until a new request succeeds.
            _videoAd = null;

            VideoVatching.Dispatch();
        };

        FyberCallback.AdFinished += result =>
        {
            Debug.Log("FYBER AD finished: " + result.AdFormat);
            // Only REWARDED_VIDEO results dispatch signals; any other format is only logged.
            switch (result.AdFormat)
            {
                case AdFormat.REWARDED_VIDEO:
                    Debug.Log("FYBER Video closed with result: " + result.Status + " and message: " + result.Message);
                    // Watched counts as true only when the message is exactly "CLOSE_FINISHED".
                    // Any other message dispatches false and is reported as "Aborted Ad".
                    VideoVatched.Dispatch(result.Message == "CLOSE_FINISHED");
                    string status = result.Message == "CLOSE_FINISHED" ? "Finish Ad" : "Aborted Ad";
                    jSignalOnAdClosedAction.Dispatch(
                        new AdClosedInfo(
                            false,
                            10,
                            false,
                            "Fyber",
                            "8.6.0",
                            "8.6.0",
                            status,
                            "REWARDED_VIDEO"));
                    break;
            }
        };

        Initialized.Dispatch();
        _isInitialized = true;
    }

    private void SetVideoDisabled()
    {
        _videoAd = null;
        _videoRequested = false;
        VideoEnabled.Dispatch(false);
    }

    private void SetVideoEnabled(Ad ad)
    {
        _videoAd = ad;
        _videoRequested = false;
        VideoEnabled.Dispatch(true);
    }

    /// <summary>
    /// Returns without requesting if not initialized, if a request is pending, or if an ad is
    /// already cached. The result comes back asynchronously through the callbacks.
    /// </summary>
    public void RequestEnabledVideo()
    {
        Debug.Log("FYBER: Start request Enabled Video.");

        if (_isInitialized == false)
        {
            Debug.Log("FYBER: not initialized! Request canceling.");
            return;
        }


        if (_videoRequested)
        {
            Debug.Log("FYBER: Video already requested. Request canceling.");
            return;
        }

        if (_videoAd != null)
        {
            Debug.Log("FYBER: Video already present: " + _videoAd.AdFormat + ". Request canceling.");
            return;
        }

        Debug.Log("FYBER: Send request for video."); 
        _videoRequested = true;
        RewardedVideoRequester.Create()
            .NotifyUserOnCompletion(true)
            .Request();
    }

    /// <summary>
    /// Toggles only the SDK's own logging and does not depend on Initialize.
    /// </summary>
    public void EnableDebug(bool enable)
    {
        FyberLogger.EnableLogging(enable);
    }
}
