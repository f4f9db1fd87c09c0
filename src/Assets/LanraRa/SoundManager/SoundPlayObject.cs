/*
 * Wraps one AudioSource as a reusable pooled player that can fade a clip in and out and reports
 * playback milestones through StrangeIoC signals. The Play overload with fade times arms a
 * four-flag state machine that Update advances each frame: fade in from silence to FadeVolume,
 * hold, fade out once the remaining clip time reaches FadeOutTime, then stop. Stop either halts at
 * once or starts a fade-out of the given length. A clip that ends naturally or is forced to stop
 * dispatches SignalOnClipPlayFinished. Pool pop and push reset all state and replace every signal,
 * so listeners must be added again after each reuse.
 */
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.LanraRa.SoundManager
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundPlayObject : GameObjectPullable
    {
        #region Signals
        /// <summary>
        /// Dispatched by Stop with a non-positive time, and by Update when the source has stopped
        /// on its own.
        /// </summary>
        public Signal<SoundPlayObject> SignalOnClipPlayFinished = new Signal<SoundPlayObject>();
        public Signal<SoundPlayObject> SignalOnStartFadeIn = new Signal<SoundPlayObject>();
        public Signal<SoundPlayObject> SignalOnFinishFadeIn = new Signal<SoundPlayObject>();
        /// <summary>
        /// Dispatched only by Update when the remaining time reaches FadeOutTime; a fade-out begun
        /// by Stop does not dispatch it.
        /// </summary>
        public Signal<SoundPlayObject> SignalOnStartFadeOut = new Signal<SoundPlayObject>();
        public Signal<SoundPlayObject> SignalOnFinishFadeOut = new Signal<SoundPlayObject>();
        #endregion

        /// <summary>
        /// Target level for fades, and the level Play applies when no fade-in is pending. Set by
        /// SetVolume and reset to 1 by ResetParams.
        /// </summary>
        protected float FadeVolume = 1f;

        protected virtual void Awake()
        {
            DontDestroyOnLoad(this);
        }

        protected virtual AudioSource CacheAudioSource
        {
            // Fetched once; RequireComponent makes sure the AudioSource exists.
            get { return _cacheAudioSource ?? (_cacheAudioSource = GetComponent<AudioSource>()); }
        }

        public AudioClip CurrentClip
        {
            get { return CacheAudioSource.clip; }
        }

        public bool IsLoop
        {
            get { return CacheAudioSource.loop; }
        }

        /// <summary>
        /// Set by Play and cleared by Stop or when Update sees that the source has stopped; Update
        /// does nothing while it is false.
        /// </summary>
        public bool IsPlaying { get; protected set; }
        public bool IsFade { get; protected set; }
        public float FadeInTime { get; set; }
        public float FadeOutTime { get; set; }

        public float CurrentVolume
        {
            get { return CacheAudioSource.volume; }
        }

        public float CurrentPithc
        {
            get { return CacheAudioSource.pitch; }
        }

        /// <summary>
        /// Stops first so that a new clip always starts from the beginning. The clip starts silent
        /// while a fade-in is pending, and at FadeVolume otherwise.
        /// </summary>
        public void Play(AudioClip clip)
        {
            CacheAudioSource.Stop();
            CacheAudioSource.clip = clip;
            CacheAudioSource.volume = IsFade && !_isFinishdeFadeIn ? 0f : FadeVolume;
            CacheAudioSource.Play();
            IsPlaying = true;
        }

        public void Play(AudioClip clip, bool isLoop)
        {
            CacheAudioSource.loop = isLoop;
            Play(clip);
        }

        public void Play(AudioClip clip, bool isLoop, AudioMixerGroup mixerGroup)
        {
            CacheAudioSource.outputAudioMixerGroup = mixerGroup;
            Play(clip, isLoop);
        }

        /// <summary>
        /// Resets the fade state for the new clip. A non-positive fade-in starts the clip at full
        /// FadeVolume. A non-positive fade-out marks the fade-out as done, so the clip just ends
        /// with no fade-out and no fade-out start signal. If both fades together exceed the clip,
        /// for example 2 s + 2 s on a 3 s clip, fading is turned off entirely.
        /// </summary>
        public void Play(AudioClip clip, bool isLoop, AudioMixerGroup mixerGroup, float fadeIn, float fadeOut)
        {
            IsFade = true;
            FadeInTime = fadeIn;
            FadeOutTime = fadeOut;

            //reset fade in out logics
            _currentFadeInTime = 0f;
            _currentFadeOutTime = 0f;
            _isStartedFadeIn = _isFinishdeFadeIn = _isStartedFadeOut = _isFinishFadeOut = false;

            if (FadeInTime <= 0f)
            {
                _isStartedFadeIn = true;
                _isFinishdeFadeIn = true;
                Debug.LogWarning("Fade in time less or equal zero in clip: " + clip.name);
            }

            if (FadeOutTime <= 0f)
            {
                _isStartedFadeOut = true;
                _isFinishFadeOut = true;
                Debug.LogWarning("Fade out time less or equal zero in clip: " + clip.name);
            }

            if (FadeInTime + FadeOutTime > clip.length)
            {
                Debug.LogWarning("Fade in + Fade out time more than clip lenght, in clip: " + clip.name);
                _isStartedFadeIn = _isFinishdeFadeIn = _isStartedFadeOut = _isFinishFadeOut = true;
                IsFade = false;
            }
            Play(clip, isLoop, mixerGroup);
        }

        /// <summary>
        /// A non-positive time stops now and signals finish. A positive time begins a fade-out of
        /// that length and skips any remaining fade-in. A fade-out already under way keeps its
        /// elapsed time; from any other state the fade-out restarts from zero.
        /// </summary>
        public void Stop(float stopFadeTime)
        {
            if (stopFadeTime <= 0f)
            {
                CacheAudioSource.Stop();
                IsPlaying = false;
                SignalOnClipPlayFinished.Dispatch(this);
            }
            else
            {
                FadeOutTime = stopFadeTime;
                if (!_isStartedFadeOut || _isFinishFadeOut)
                    _currentFadeOutTime = 0f;
                IsFade = true;
                _isStartedFadeIn = true;
                _isFinishdeFadeIn = true;
                _isStartedFadeOut = true;
                _isFinishFadeOut = false;
            }
        }

        /// <summary>
        /// Also becomes the fade target, so later fades ramp to or from this level.
        /// </summary>
        public void SetVolume(float volume)
        {
            FadeVolume = volume;
            CacheAudioSource.volume = volume;
        }

        public void SetPitch(float pitch)
        {
            CacheAudioSource.pitch = pitch;
        }

        private void Update()
        {
            if (!IsPlaying)
                return;

            if (CacheAudioSource.isPlaying)
            {
                //fade logics do if need
                if (!IsFade)
                    return;

                if (!_isStartedFadeIn)
                {
                    SignalOnStartFadeIn.Dispatch(this);
                    _isStartedFadeIn = true;
                }

                // Linear ramp: with FadeInTime 2 and FadeVolume 1, the volume is 0.25 after 0.5 s.
                // Lerp clamps, so overshooting on the last frame stays at FadeVolume.
                if (_isStartedFadeIn && !_isFinishdeFadeIn)
                {
                    _currentFadeInTime += TimeOptimizator.DeltaTime;
                    CacheAudioSource.volume = Mathf.Lerp(0, FadeVolume, _currentFadeInTime/FadeInTime);
                    if (_currentFadeInTime >= FadeInTime)
                    {
                        _isFinishdeFadeIn = true;
                        SignalOnFinishFadeIn.Dispatch(this);
                    }
                }

                // The fade-out begins only after the fade-in is done, once the remaining time fits
                // in FadeOutTime; a 60 s clip with FadeOutTime 2 starts fading at 58 s.
                // SoundManager's next-clip listener runs from this dispatch.
                if (_isStartedFadeIn && _isFinishdeFadeIn && !_isStartedFadeOut &&
                    (CurrentClip.length - CacheAudioSource.time <= FadeOutTime))
                {
                    _isStartedFadeOut = true;
                    SignalOnStartFadeOut.Dispatch(this);
                }

                // Ramps from FadeVolume down to 0, not from the current volume. When done it stops
                // through Stop(-1), which clears IsPlaying and signals finish.
                if (_isStartedFadeOut && !_isFinishFadeOut)
                {
                    _currentFadeOutTime += TimeOptimizator.DeltaTime;
                    CacheAudioSource.volume = Mathf.Lerp(FadeVolume, 0, _currentFadeOutTime/FadeOutTime);
                    if (_currentFadeOutTime >= FadeOutTime)
                    {
                        _isFinishFadeOut = true;
                        SignalOnFinishFadeOut.Dispatch(this);
                        Stop(-1f);
                    }
                }
            }
            else
            {
                // The source ended by itself, for example when a non-looping clip ran out.
                // IsPlaying becomes false, so the next Update returns early and the signal is not
                // repeated.
                IsPlaying = CacheAudioSource.isPlaying;
                SignalOnClipPlayFinished.Dispatch(this);
            }
        }
        #region PoolHandle
        /// <summary>
        /// After the reset, re-enables the component so Update runs again.
        /// </summary>
        public override void OnPop()
        {
            base.OnPop();
            ResetParams();
            enabled = true;
        }

        /// <summary>
        /// Disabled while in the pool, so Update does not run.
        /// </summary>
        public override void OnPush()
        {
            base.OnPush();
            ResetParams();
            enabled = false;
        }

        /// <summary>
        /// Replacing the signals drops every listener added during the previous use, so a reused
        /// object cannot call its old owners.
        /// </summary>
        protected void ResetParams()
        {
            CacheAudioSource.Stop();
            CacheAudioSource.clip = null;
            CacheAudioSource.outputAudioMixerGroup = null;
            IsPlaying = false;
            FadeVolume = 1f;
            IsFade = false;
            CacheAudioSource.loop = false;
            _currentFadeInTime = _currentFadeOutTime = 0f;
            _isStartedFadeIn = _isFinishdeFadeIn = _isStartedFadeOut = _isFinishFadeOut = false;
            SignalOnClipPlayFinished = new Signal<SoundPlayObject>();
            SignalOnStartFadeIn = new Signal<SoundPlayObject>();
            SignalOnFinishFadeIn = new Signal<SoundPlayObject>();
            SignalOnStartFadeOut = new Signal<SoundPlayObject>();
            SignalOnFinishFadeOut = new Signal<SoundPlayObject>();
        }
        #endregion
        private AudioSource _cacheAudioSource;
        private bool _isStartedFadeIn, _isFinishdeFadeIn, _isStartedFadeOut, _isFinishFadeOut;
        private float _currentFadeInTime, _currentFadeOutTime;
    }
}
