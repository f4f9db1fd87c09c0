/*
 * Animates a cloud-layer shader on a mesh and runs a random rain-and-lightning cycle over it.
 * Start copies the renderer's material. When the first city map load finishes, it seeds the fill
 * and drift and arms a rain timer. After that, each later finished map load and each timer expiry
 * may start rain by chance. While rain lasts, Update counts rainTimer down and ramps cloud fill,
 * color, contrast, rain strength and rain audio in and out, fires lightning bursts with thunder,
 * and calls StopRain, which rearms the timer. Every frame Update also drifts the cloud texture
 * offsets and scales alpha and coverage with the camera's orthographic size.
 */
using UnityEngine;
using AllaVex.GameLogic.GameManager.Controllers;
using strange.extensions.mediation.impl;
using AllaVex.StrangeIoC;
using Assets.LanraRa.UtilitesEngine;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

namespace AllaVex.GameLogic.FX {
    /// <summary>
    /// Both signals carry a business sector type; MapCloudsControlller plays that sector's clouds
    /// on the first and clears them on the second.
    /// </summary>
    public class SignalShowMapClouds : strange.extensions.signal.impl.Signal<BusinessSectorsTypes> { }
    public class SignalRemoveMapClouds : strange.extensions.signal.impl.Signal<BusinessSectorsTypes> { }
}

[RequireComponent(typeof(MeshRenderer))]
public class CloudsController : View {

    [Inject]
    public SignalOnFinishLoadCityMapSequence jSignalOnFinishLoadCityMapSequence { get; set; }

    [Inject]
    public ITimerManager jTimerManager { get; set; }

    [SerializeField]
    private Camera cam;

    /// <summary>
    /// Seconds per drift period; the drift velocity blends from the previous random speed to the
    /// next one across each period.
    /// </summary>
    [SerializeField]
    private float cloudsSpeedChangeTime = 100;
    Vector2 cloudsSpeed = Vector2.zero;
    Vector2 lastCloudsSpeed = Vector2.zero;
    /// <summary>
    /// Per-axis bound; each new speed is drawn uniformly in [-x, x] and [-y, y].
    /// </summary>
    [SerializeField]
    private Vector2 cloudsSpeedMax;

    /// <summary>
    /// x and y are the camera orthographic size range that every Remap in Update reads from; z and
    /// w are the cloud alpha range that this size maps onto.
    /// </summary>
    [SerializeField]
    private Vector4 mapCamSizeToTransp;

    /// <summary>
    /// Coverage range for clear weather, chosen by camera size; the rain range below is blended in
    /// while clouds gather.
    /// </summary>
    [SerializeField]
    private Vector2 mapCamSizeToCloudFill;
    [SerializeField]
    private Vector2 mapCamSizeToCloudFillRain;

    /// <summary>
    /// Coverage range in use this frame: the clear range, or a blend toward the rain range.
    /// </summary>
    Vector2 SizeToCloud;

    /// <summary>
    /// Random coverage jitter targets; the shader gets a blend from the last one to the current one
    /// over fillRandomizeTime.
    /// </summary>
    float fillOffset;
    float lastfillOffset;

    /// <summary>
    /// Two texture layers: xy advances at 0.66 and zw at 0.33 of the drift velocity.
    /// </summary>
    Vector4 cloudOffset = Vector4.zero;
    /// <summary>
    /// xy accumulates the mask scroll, while zw holds the current velocity times ten.
    /// </summary>
    Vector4 cloudMaskOffset = Vector4.zero;
    [SerializeField]
    private float fillRandomize = 0.3f;
    [SerializeField]
    private float fillRandomizeTime = 20;
    /// <summary>
    /// Counts down; below zero, a new jitter target is drawn and the timer resets.
    /// </summary>
    float fillTimer = 20;

    /// <summary>
    /// Inspector toggle; Update starts rain once and clears the toggle.
    /// </summary>
    [SerializeField]
    private bool manualRainStart = false;
    private bool isRaining = false;
    [SerializeField]
    private Vector2 rainPower = new Vector2(4, 7);
    float currRainPower;
    [SerializeField]
    private Color cloudsColor;
    [SerializeField]
    private Color cloudsColorRain;
    Color currCloudsColor;
    [SerializeField]
    private float cloudsContrast;
    [SerializeField]
    private float cloudsContrastRain;
    float currCloudsContrast;
    [SerializeField]
    private float rainMinTime = 50;
    [SerializeField]
    private float rainMaxTime = 70;
   
    /// <summary>
    /// Total seconds of the current rain; set to -1 after the rain stops.
    /// </summary>
    float currRainLength;
    /// <summary>
    /// Seconds left in the current rain; the ramps compare it with currRainLength near the start
    /// and with zero near the end.
    /// </summary>
    float rainTimer;
    [SerializeField]
    private Vector2 nextLighteningTimeInterval = new Vector2(5, 20);
    [SerializeField]
    private Vector2 lighteningGrowFadeTime = new Vector2(0.1f, 0.2f);
    [SerializeField]
    private Vector2 lighteningColorMul = new Vector2(1.71f, 8);
    /// <summary>
    /// Time.time when the next flash starts; because rainTimer starts at zero, no flash fires
    /// before rain while rainingIncDecTime is not negative.
    /// </summary>
    float nextLighteningTime = -1;
    [SerializeField]
    private AudioSource[] thunderAudioSource;
    int currentThunder = 0;
    bool isLighteningShoot = false;
    [SerializeField]
    private float lighteningMultipleShootsTimeChance = 0.3f;
    /// <summary>
    /// Flashes left in the current burst, from one to three.
    /// </summary>
    private int lighteningSteakCount;
    /// <summary>
    /// Integer index of the current drift period; when it changes, a new speed is drawn.
    /// </summary>
    private int cloudDirChange;

    [SerializeField]
    private float cloudsGatheringTime = 10;
    [SerializeField]
    private float rainingDelayTime = 5;
    [SerializeField]
    private float rainingIncDecTime = 10;

    /// <summary>
    /// Shortest rain-timer delay, and also the gap required after a rain's planned end before
    /// another rain may start.
    /// </summary>
    [SerializeField]
    private float _rainTimerIntervalMin = 100;
    [SerializeField]
    private float _startRainTimerIntervalMax = 200;
    [SerializeField]
    private float _rainChanceOnTimer = 0.8f;
    [SerializeField]
    private float _rainChanceOnSectorChange = 0.8f;
    /// <summary>
    /// Time.time at which the current or last rain is planned to end.
    /// </summary>
    private float _lastRainignTime;
    /// <summary>
    /// Created on first use by StartRainTimer and reused afterwards.
    /// </summary>
    private ITimer _rainStartTimer;

    [SerializeField]
    private AudioSource rainSource;
    /// <summary>
    /// Volume and pitch endpoints, mapped from the camera size range stored in mapCamSizeToTransp.
    /// </summary>
    [SerializeField]
    private Vector2 mapCamSizeToRainVolume;
    [SerializeField]
    private Vector2 mapCamSizeToRainPitch;

    [SerializeField]
    private float pitchRandomize = 0.08f;
    [SerializeField]
    private float pitchRandomizeTime = 3;
    /// <summary>
    /// Counts down; below zero, newPitch draws a new offset.
    /// </summary>
    float pitchRandomizeTimer = 3;
    float lastPitch = 1;
    float targPitch = 1;

    /// <summary>
    /// A per-instance copy, so property writes do not alter the shared material asset.
    /// </summary>
    Material _material;


    /// <summary>
    /// Schedules the next flash a random nextLighteningTimeInterval span from now plus
    /// firstTimeDisp, and plays the next thunder clip delayed by orthographic size / 15 seconds;
    /// for example, size 30 gives a 2 s delay.
    /// </summary>
    private void nextLightening(float firstTimeDisp) {
        nextLighteningTime = Time.time + Random.Range(nextLighteningTimeInterval.x, nextLighteningTimeInterval.y) + firstTimeDisp;
        if (thunderAudioSource.Length > 0) {
            // Round robin; with three sources, the index goes 0, 1, 2, 0.
            currentThunder = (currentThunder + 1) % thunderAudioSource.Length;
            thunderAudioSource[currentThunder].PlayDelayed(cam.orthographicSize / 15f);
        } else {
            Debug.LogError("No thunder sounds added!");
        }
    }

    /// <summary>
    /// The old speed is kept as the blend start, so drift changes smoothly.
    /// </summary>
    void newCloudsSpeed() {
        lastCloudsSpeed = cloudsSpeed;
        cloudsSpeed = new Vector2(Random.Range(-cloudsSpeedMax.x, cloudsSpeedMax.x), Random.Range(-cloudsSpeedMax.y, cloudsSpeedMax.y));
    }

    /// <summary>
    /// Each finished map load after the first gives one rain roll, but only while no rain is
    /// falling.
    /// </summary>
    void AddListeners() {
        jSignalOnFinishLoadCityMapSequence.AddListener(data => {
            if (isRaining)
            {
                return;
            }

            StartRainWithChance(_rainChanceOnSectorChange);
            if (isRaining)
            {
                Debug.Log($"Starting rain from sector change ({Time.time})");
            }
        });
    }

    /// <summary>
    /// Starts rain at once with probability chance; for example, 0.8 succeeds whenever Random.value
    /// is at most 0.8. On a miss, it rearms the timer so another roll follows later.
    /// </summary>
    void StartRainWithChance(float chance)
    {
        if (Random.value <= chance)
        {
            StartRainFromTime(0f);
            // Once rain has begun, a pending timer would only reschedule itself; after cancelling
            // it, StopRain rearms it.
            _rainStartTimer.CancelTimeout();
        }
        else
        {
            StartRainTimer();
        }
    }

    /// <summary>
    /// Rearms the single rain timer with a random delay between _rainTimerIntervalMin and
    /// _startRainTimerIntervalMax seconds, creating it through the timer manager the first time.
    /// </summary>
    void StartRainTimer()
    {
        if (_rainStartTimer != null)
        {
            _rainStartTimer.CancelTimeout();
            _rainStartTimer.StartTimeout(Random.Range(_rainTimerIntervalMin, _startRainTimerIntervalMax), OnRainTimerElapsed, false);
        }
        else
        {
            _rainStartTimer = jTimerManager.SetTimeout(Random.Range(_rainTimerIntervalMin, _startRainTimerIntervalMax), OnRainTimerElapsed);
        }
    }

    void OnRainTimerElapsed()
    {
        // Waits another interval if rain is falling or if fewer than _rainTimerIntervalMin seconds
        // have passed since the last rain's planned end.
        if (isRaining || Time.time - _lastRainignTime < _rainTimerIntervalMin)
        {
            StartRainTimer();
        }
        else
        {
            StartRainWithChance(_rainChanceOnTimer);
            if(isRaining)
            {
                Debug.Log($"Starting rain from timer ({Time.time})");
            }
        }
    }

    /// <summary>
    /// Next pitch offset target in ±pitchRandomize; the pitch blends from the previous target over
    /// pitchRandomizeTime.
    /// </summary>
    private void newPitch() {
        pitchRandomizeTimer = pitchRandomizeTime;
        lastPitch = targPitch;
        targPitch = Random.Range(-pitchRandomize, pitchRandomize);
    }

    void newFill() {
        fillTimer = fillRandomizeTime;
        lastfillOffset = fillOffset;
        fillOffset = Random.Range(-fillRandomize, fillRandomize);
    }

    /// <summary>
    /// Starts rain as if percent of its length had already passed.
    /// </summary>
    public void StartRainFromTime(float percent) {
        // The keyword is global, so it switches rain on for every material that uses it, not only
        // this copy.
        Shader.EnableKeyword("RAIN_ON");
        // The first flash waits at least rainingIncDecTime, so the rain can ramp up first.
        nextLightening(rainingIncDecTime);
        isRaining = true;
        currRainLength = Random.Range(rainMinTime, rainMaxTime);
        // For example, a length of 60 with percent 25 leaves rainTimer at 45, so the ramps behave
        // as if 15 s have passed.
        rainTimer = currRainLength * (100 - percent) / 100;

        // Planned end time; OnRainTimerElapsed measures the gap from here.
        _lastRainignTime = Time.time + currRainLength;

        rainSource.Play();
    }

    private void StopRain() {

        isRaining = false;
        Shader.DisableKeyword("RAIN_ON");
        currRainLength = -1;

        // Rearming here keeps the rain cycle going after each rain.
        StartRainTimer();
        rainSource.Stop();
    }

    protected override void Start() {
        base.Start();
        var rend = GetComponent<MeshRenderer>();
        _material = new Material(rend.sharedMaterial);
        rend.material = _material;

        // Only the first finished map load seeds the effect; AddListeners is called from inside
        // it, so only later loads get the sector-change rain roll.
        jSignalOnFinishLoadCityMapSequence.AddOnce(data => {
            Shader.DisableKeyword("RAIN_ON");
            newFill();
            newCloudsSpeed();


            AddListeners();
            StartRainTimer();
        });
    }

    void Update() {

        if (manualRainStart) {
            StartRainFromTime(0);
            manualRainStart = false;
        }

        // A burst starts once nextLighteningTime is reached, no flash is running, and more than
        // rainingIncDecTime of rain is left. It holds one flash plus up to two extras, each added
        // with lighteningMultipleShootsTimeChance.
        if (Time.time >= nextLighteningTime && !isLighteningShoot && rainTimer > rainingIncDecTime) {
            isLighteningShoot = true;
            lighteningSteakCount = 1;
            if (Random.value <= lighteningMultipleShootsTimeChance) {
                lighteningSteakCount++;
            }

            if (Random.value <= lighteningMultipleShootsTimeChance) {
                lighteningSteakCount++;
            }

        }

        if (isLighteningShoot) {

            float currAddColorMul = 0;
            // The multiplier rises from lighteningColorMul.x to y over the grow time, then falls
            // back over the fade time; with grow 0.1 s, at 0.05 s in it is about 4.86 on the way
            // from 1.71 to 8.
            if (Time.time <= nextLighteningTime + lighteningGrowFadeTime.x) {
                currAddColorMul = Mathf.Lerp(lighteningColorMul.x, lighteningColorMul.y, (Time.time - nextLighteningTime) / lighteningGrowFadeTime.x);
            } else if (Time.time <= nextLighteningTime + lighteningGrowFadeTime.x + lighteningGrowFadeTime.y) {
                currAddColorMul = Mathf.Lerp(lighteningColorMul.y, lighteningColorMul.x, (Time.time - nextLighteningTime - lighteningGrowFadeTime.x) / lighteningGrowFadeTime.y);

                // During the fade, a remaining flash restarts the curve at a random moment; moving
                // nextLighteningTime back by half the grow time resumes it halfway up rather than
                // from the base.
                if (lighteningSteakCount > 1 && Time.time >= nextLighteningTime + lighteningGrowFadeTime.x + Random.Range(lighteningGrowFadeTime.x, lighteningGrowFadeTime.y)) {
                    lighteningSteakCount--;
                    nextLighteningTime = Time.time - lighteningGrowFadeTime.x / 2;
                }

            } else {
                // The burst is over, so the multiplier is reset and the next flash and thunder are
                // scheduled.
                isLighteningShoot = false;
                currAddColorMul = lighteningColorMul.x;
                nextLightening(0);
            }

            _material.SetFloat("_Multiplier", currAddColorMul);
        }

        // Drift period index and fraction; with cloudsSpeedChangeTime 100 at Time.time 250, the
        // period is 2 and the speed is halfway from lastCloudsSpeed to cloudsSpeed.
        float cloudsOffsetTime = Time.time / cloudsSpeedChangeTime;
        if (Mathf.FloorToInt(cloudsOffsetTime) != cloudDirChange) {
            newCloudsSpeed();
            cloudDirChange = Mathf.FloorToInt(cloudsOffsetTime);
        }

        Vector2 cSpeed = Vector2.Lerp(lastCloudsSpeed, cloudsSpeed, cloudsOffsetTime - Mathf.Floor(cloudsOffsetTime));

        // Offsets integrate velocity by frame time, so the drift speed does not depend on frame
        // rate.
        cloudMaskOffset.x += cSpeed.x * Time.deltaTime;
        cloudMaskOffset.y += cSpeed.y * Time.deltaTime;
        cloudMaskOffset.z = cSpeed.x * 10;
        cloudMaskOffset.w = cSpeed.y * 10;

        cloudOffset.x += cSpeed.x * Time.deltaTime * 0.66f;
        cloudOffset.y += cSpeed.y * Time.deltaTime * 0.66f;
        cloudOffset.z += cSpeed.x * Time.deltaTime * 0.33f;
        cloudOffset.w += cSpeed.y * Time.deltaTime * 0.33f;

        _material.SetVector("_MaskSlide", cloudMaskOffset);
        _material.SetVector("_TimeSlide", cloudOffset);


        // Outside rain, the clear-weather look is used and all rain and thunder audio is muted
        // every frame.
        if (!isRaining) {
            SizeToCloud = mapCamSizeToCloudFill;
            currCloudsContrast = cloudsContrast;
            currCloudsColor = cloudsColor;

            rainSource.volume = 0;
            foreach (AudioSource source in thunderAudioSource) {
                source.volume = 0;
            }

        } else {

            rainTimer -= Time.deltaTime;
            if (rainTimer < 0) {
                StopRain();
            } else {

                // Gathering rises over the first cloudsGatheringTime seconds and falls over the
                // last ones, and Lerp clamps it to 1 in between; with length 60, gathering 10 and
                // rainTimer 55, it is 0.5.
                float gatHeringPercent = rainTimer > cloudsGatheringTime ? (currRainLength - rainTimer) / cloudsGatheringTime : rainTimer / cloudsGatheringTime;

                SizeToCloud = Vector2.Lerp(mapCamSizeToCloudFill, mapCamSizeToCloudFillRain, gatHeringPercent);

                currCloudsColor = Color.Lerp(cloudsColor, cloudsColorRain, gatHeringPercent);
                currCloudsContrast = Mathf.Lerp(cloudsContrast, cloudsContrastRain, gatHeringPercent);

                // Rain strength has the same shape but starts rainingDelayTime later and ends
                // rainingDelayTime earlier; with length 60, delay 5, ramp 10 and rainTimer 50, it
                // is 0.5, and it reaches 0 at rainTimer 5.
                gatHeringPercent = rainTimer > rainingDelayTime + rainingIncDecTime ? (currRainLength - rainTimer - rainingDelayTime) / rainingIncDecTime : (rainTimer - rainingDelayTime) / rainingIncDecTime;
                // Full strength depends on camera size, remapped into the rainPower range.
                currRainPower = Mathf.Lerp(0, Remap(cam.orthographicSize, mapCamSizeToTransp.x, mapCamSizeToTransp.y, rainPower.x, rainPower.y), gatHeringPercent);

                // Audio volume lags the rain strength by a further 5 s at each end.
                gatHeringPercent = rainTimer > rainingDelayTime + 5 + rainingIncDecTime ? (currRainLength - rainTimer - rainingDelayTime - 5) / rainingIncDecTime : (rainTimer - rainingDelayTime - 5) / rainingIncDecTime;

                rainSource.volume = Mathf.Lerp(0, Remap(cam.orthographicSize, mapCamSizeToTransp.x, mapCamSizeToTransp.y, mapCamSizeToRainVolume.x, mapCamSizeToRainVolume.y), gatHeringPercent);
                var mapedPitch = Remap(cam.orthographicSize, mapCamSizeToTransp.x, mapCamSizeToTransp.y, mapCamSizeToRainPitch.x, mapCamSizeToRainPitch.y);
                rainSource.pitch = Mathf.Lerp(mapedPitch + lastPitch, mapedPitch + targPitch, (pitchRandomizeTime - pitchRandomizeTimer) / pitchRandomizeTime);


                // Thunder clips follow the rain's volume and the pitch just computed.
                foreach (AudioSource source in thunderAudioSource) {
                    source.volume = rainSource.volume;
                    source.pitch = rainSource.pitch;
                }

                // Only x of _Rain is written; the other components keep the material's values.
                var rainOffset = _material.GetVector("_Rain");
                rainOffset.x = currRainPower;
                _material.SetVector("_Rain", rainOffset);


                rainSource.pitch = Mathf.Lerp(1 + lastPitch, 1 + targPitch, (pitchRandomizeTime - pitchRandomizeTimer) / pitchRandomizeTime);

            }

        }

        // The jitter and pitch timers run whether or not it is raining.
        if (fillTimer < 0) {
            newFill();
        }
        fillTimer -= Time.deltaTime;

        if (pitchRandomizeTimer < 0) {
            newPitch();
        }
        pitchRandomizeTimer -= Time.deltaTime;

        float currMulSizeToTransp = Remap(cam.orthographicSize, mapCamSizeToTransp.x, mapCamSizeToTransp.y, mapCamSizeToTransp.z, mapCamSizeToTransp.w);
        // Remap does not clamp, so this clamp keeps alpha within z..w when the camera leaves the
        // size range.
        currMulSizeToTransp = Mathf.Clamp(currMulSizeToTransp, mapCamSizeToTransp.z, mapCamSizeToTransp.w);
        _material.SetFloat("_CloudAlpha", currMulSizeToTransp);

        float covering = Remap(cam.orthographicSize, mapCamSizeToTransp.x, mapCamSizeToTransp.y, SizeToCloud.x, SizeToCloud.y);
        covering = Mathf.Clamp(covering, SizeToCloud.x, SizeToCloud.y);

        var mainCov = _material.GetVector("_Covering");

        // Jitter blend; with fillRandomizeTime 20 and fillTimer 5, it is 75% of the way to
        // fillOffset.
        mainCov.x = Mathf.Lerp(lastfillOffset, fillOffset, (fillRandomizeTime - fillTimer) / fillRandomizeTime);
        // _RainFill gets the jitter plus the upper coverage bound, before the camera-based
        // coverage is added.
        _material.SetFloat("_RainFill", mainCov.x + SizeToCloud.y);

        mainCov.x += covering;
        _material.SetVector("_Covering", mainCov);

        _material.SetFloat("_CloudContrast", currCloudsContrast);
        _material.SetColor("_CloudsColor", currCloudsColor);
    }

    /// <summary>
    /// Linearly maps value from [from1, to1] onto [from2, to2] without clamping; Remap(15, 10, 20,
    /// 4, 7) gives 5.5, and 25 gives 8.5.
    /// </summary>
    float Remap(float value, float from1, float to1, float from2, float to2) {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
