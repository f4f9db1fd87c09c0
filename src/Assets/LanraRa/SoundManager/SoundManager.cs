/*
 * Plays background music for each scene and one-shot or looping sound effects through pooled
 * SoundPlayObject instances, and drives three mixer volume channels. Each scene load picks the
 * playlist whose LevelName matches the scene. Each music object starts the next clip when its
 * fade-out begins, or when it finishes if there is no fade, and it is freed when it finishes.
 * Effects are tracked per clip in _playingClips so they can be stopped or retuned, and they are
 * freed when they finish. While the preloader is showing, PlaySfx(AudioClip) queues clips instead
 * of playing them, and the queue is played when the preloader hides.
 */
using strange.extensions.mediation.impl;
using Assets.LanraRa.Utilities.Pulls;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using System;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;

namespace Assets.LanraRa.SoundManager
{
    public class SoundManager : View, ISoundManager
    {
        #region Types
        /// <summary>
        /// True from the frame after the preloader shows until PlaySavedSounds runs; while it is
        /// set, PlaySfx(AudioClip) only queues into _audioClips.
        /// </summary>
        private bool _isPreloading;
        /// <summary>
        /// Serializable so playlists can be edited in the Inspector. LevelName is compared with
        /// Scene.name on each scene load, and List.Find takes the first matching entry.
        /// </summary>
        [Serializable]
        public class LevelPlaylist
        {
            public string LevelName;

            public List<AudioClip> Playlist;
        }
        #endregion

        #region Inject
        #region SignalsLoading
        [Inject]
        public HidePreloaderAfterGameLaunchSignal jHidePreloaderAfterGameLaunchSignal { get; set; }

        [Inject]
        public ShowPreloaderSignal jShowPreloaderSignal { get; set; }

        [Inject]
        public SignalPreloaderCloudShowEnded SignalPreloaderCloudShowEnded { get; set; }
        #endregion
        #endregion
        #region ISoundManager implementation
        /// <summary>
        /// Backed by the serialized Inspector list, so setting it replaces the list that
        /// OnSeceneWasLoaded searches.
        /// </summary>
        public List<LevelPlaylist> BackgroundMusicPlaylists
        {
            get { return BackgroundMusicPlaylistsInspector; }
            set { BackgroundMusicPlaylistsInspector = value; }
        }

        public bool IsRandomBackgroundClip
        {
            get { return IsRandomClip; }
            set { IsRandomClip = value; }
        }

        /// <summary>
        /// Used as both the fade-in and the fade-out of each music clip, and as the stop fade. Zero
        /// or less makes the next clip start on clip finish rather than at fade-out start.
        /// </summary>
        public float BackgroundMusicFadeDuration
        {
            get { return FadeDuration; }
            set { FadeDuration = value; }
        }

        //unity methods
        protected override void Awake()
        {
            base.Awake();
            // One pool serves both music and effects, and every GetInstance below draws from it.
            _soundsPlayerPull = new MObjectsPull();

            _soundsPlayerPull.InstanitePull(SoundPlayObjectPrefab, 0);

            // DontDestroyOnLoad applies to root GameObjects, so the manager is only kept across
            // scenes when it has no parent.
            if (transform.parent == null)
                DontDestroyOnLoad(this);

            // When UseCachedLoadSfx is on, clips listed here are served by LoadSfx by name without
            // a Resources.Load. If two clips share a name, the first one is kept.
            foreach (var clip in PreloadedSfx)
            {
                if (!_cachedAudioClips.ContainsKey(clip.name))
                    _cachedAudioClips.Add(clip.name, clip);
            }

            // From here on, every scene load runs the playlist choice.
            SceneManager.sceneLoaded += OnSeceneWasLoaded;
        }

        protected override void Start()
        {
            // The properties map the 0..1 start values into mixer decibels; for example,
            // StartMusicVolume 0.5 gives Lerp(-80, 0, 0.5) = -40.
            CurrentMusicVolume = StartMusicVolume;
            CurrentSfxVolume = StartSfxVolume;
            base.Start();
            // The show signal's arguments are ignored. Preloading only turns on one frame later,
            // through the coroutine.
            jShowPreloaderSignal.AddListener((signal, param) =>
            {
                StartCoroutine(SkipOnePreloaderFrame());
            });

            // On hide, queued effects play at once. From then on, PlaySavedSounds also runs
            // whenever SignalPreloaderCloudShowEnded is dispatched.
            jHidePreloaderAfterGameLaunchSignal.AddListener(() =>
            {
                PlaySavedSounds();

                SignalPreloaderCloudShowEnded.AddListener(PlaySavedSounds);
            });
        }

        /// <summary>
        /// Because of the one-frame wait, effects requested in the same frame the preloader is
        /// shown still play directly. Any leftover queue is dropped when preloading starts.
        /// </summary>
        private System.Collections.IEnumerator SkipOnePreloaderFrame()
        {
            yield return null;
            _isPreloading = true;
            _audioClips.Clear();
        }
        /// <summary>
        /// The flag is cleared first so the calls below play instead of requeueing. The
        /// two-argument PlaySfx used here never checks the flag anyway.
        /// </summary>
        private void PlaySavedSounds()
        {
            _isPreloading = false;

            foreach (var clip in _audioClips)
            {
                PlaySfx(clip, false);
            }
            _audioClips.Clear();
        }
        /// <summary>
        /// Muting saves the channel's current mixer level and drops the channel to -80; unmuting
        /// writes the saved level back.
        /// </summary>
        public bool IsSoundMuted
        {
            get { return _isSoundMuted; }
            set { MuteChannel(value, SoundsMixer, "SoundVol", ref _isSoundMuted, ref _currentSoundVolume, MinSoundLevel); }
        }

        public bool IsMusicMuted
        {
            get { return _isMusicMuted; }
            set
            {
                MuteChannel(value, SoundsMixer, "MusicVol", ref _isMusicMuted, ref _currentMusicVolume, MinSoundLevel);

                // An index of -1 means no music chain is running, so toggling tries to restart it.
                // When the toggle is a mute, StartPlayBackgroundMusic only stops the music,
                // because it returns early while muted.
                if (_currentPlayingClip == -1)
                    StartPlayBackgroundMusic();
            }
        }

        public bool IsSfxMuted
        {
            get { return _isSfxMuted; }
            set { MuteChannel(value, SoundsMixer, "SfxVol", ref _isSfxMuted, ref _currentSfxVolume, MinSoundLevel); }
        }


        /// <summary>
        /// Takes a 0..1 value but stores and returns the mixer level in decibels: 0.25 becomes
        /// Lerp(-80, 0, 0.25) = -60, and the getter then reads -60.
        /// </summary>
        public float CurrentSoundVolume
        {
            get { return _currentSoundVolume; }
            set { SetChannelVolume(value, IsSoundMuted, SoundsMixer, "SoundVol", out _currentSoundVolume, MinSoundLevel, 0f); }
        }

        public float CurrentMusicVolume
        {
            get { return _currentMusicVolume; }
            set { SetChannelVolume(value, IsMusicMuted, SoundsMixer, "MusicVol", out _currentMusicVolume, MinSoundLevel, 0f); }
        }

        public float CurrentSfxVolume
        {
            get { return _currentSfxVolume; }
            set { SetChannelVolume(value, IsSfxMuted, SoundsMixer, "SfxVol", out _currentSfxVolume, MinSoundLevel, 0f); }
        }

        /// <summary>
        /// Maps currentVolume, clamped to 0..1, linearly onto minValue..maxVolume, so an input of
        /// 1.7 clamps to 1 and gives maxVolume. While the channel is muted only the saved level
        /// changes, and MuteChannel applies it on unmute.
        /// </summary>
        protected static void SetChannelVolume(float currentVolume, bool isMuted, AudioMixer mixer, string channelName, out float savedVolume, float minValue, float maxVolume)
        {
            float value = Mathf.Lerp(minValue, maxVolume, Mathf.Clamp01(currentVolume));
            if (!isMuted)
                mixer.SetFloat(channelName, value);

            savedVolume = value;
        }

        /// <summary>
        /// Mute forces the channel to minValue. Unmute restores savedVolume, which holds either the
        /// level read at mute time or a later SetChannelVolume result. toggle keeps the state for
        /// the property getter.
        /// </summary>
        protected static void MuteChannel(bool isMuted, AudioMixer mixer, string channelName, ref bool toggle, ref float savedVolume, float minValue)
        {
            if (isMuted)
            {
                if (!toggle) mixer.GetFloat(channelName, out savedVolume); // the level to restore: kept only as the channel goes from unmuted to muted
                mixer.SetFloat(channelName, minValue);
            }
            else
            {
                mixer.SetFloat(channelName, savedVolume);
            }
            toggle = isMuted;
        }

        /// <summary>
        /// Stops any current music and plays from the first clip. The index is reset to -1, so
        /// GetNextBackgroundClip picks (-1+1) % Count = 0, and the index then becomes 0. Nothing
        /// plays if there is no playlist or music is muted. The playlist must hold at least one
        /// clip, because Count is used as a modulus.
        /// </summary>
        public virtual void StartPlayBackgroundMusic()
        {
            _currentPlayingClip = -1;
            StopPlayBackgroundMusic();

            if (_currentLevelPlaylist == null || IsMusicMuted)
                return;

            var clip = GetNextBackgroundClip();
            // In random mode the index still advances, whichever clip was picked.
            _currentPlayingClip = (_currentPlayingClip + 1) % _currentLevelPlaylist.Playlist.Count;
            _musicSpo = _soundsPlayerPull.GetInstance() as SoundPlayObject;
            if (_musicSpo == null) return;
            // With a fade, the next clip starts as this one begins fading out, so the two overlap
            // for FadeDuration. Without a fade, the next clip starts on finish. Listeners are
            // added fresh each time because ResetParams replaces a pooled object's signals.
            if (FadeDuration > 0f)
                _musicSpo.SignalOnStartFadeOut.AddListener(PlayNextBackgroundClip);
            else
                _musicSpo.SignalOnClipPlayFinished.AddListener(PlayNextBackgroundClip);

            _musicSpo.SignalOnClipPlayFinished.AddListener(FreeMusicPlayebleObject);
            _musicSpo.Play(clip, false, MusicMixerGroup, FadeDuration, FadeDuration);
        }

        /// <summary>
        /// Also drops any effects queued during preloading. Only a playing music object is stopped.
        /// Its next-clip listener is removed first, so a zero-length stop, which signals finish at
        /// once, does not chain into another clip.
        /// </summary>
        public void StopPlayBackgroundMusic()
        {
            _audioClips.Clear();
            if (_musicSpo != null && _musicSpo.IsPlaying)
            {
                if (FadeDuration > 0f)
                    _musicSpo.SignalOnStartFadeOut.RemoveListener(PlayNextBackgroundClip);
                else
                    _musicSpo.SignalOnClipPlayFinished.RemoveListener(PlayNextBackgroundClip);

                _musicSpo.SignalOnClipPlayFinished.AddListener(FreeMusicPlayebleObject);
                _musicSpo.Stop(FadeDuration);
            }
        }
        /// <summary>
        /// Runs from the previous music object's signal and picks the clip after
        /// _currentPlayingClip; with 3 clips, index 2 gives (2+1) % 3 = 0, which wraps to the
        /// start. The previous object keeps fading and is freed by its own finish listener.
        /// </summary>
        protected virtual void PlayNextBackgroundClip(SoundPlayObject sender)
        {
            if (IsMusicMuted)
            {
                _currentPlayingClip = -1; // the music stops for the mute: unmuting starts it again (IsMusicMuted)
                return;
            }

            var clip = GetNextBackgroundClip();
            _currentPlayingClip = (_currentPlayingClip + 1) % _currentLevelPlaylist.Playlist.Count;
            _musicSpo = _soundsPlayerPull.GetInstance() as SoundPlayObject;
            if (_musicSpo == null) return;

            if (FadeDuration > 0f)
                _musicSpo.SignalOnStartFadeOut.AddListener(PlayNextBackgroundClip);
            else
                _musicSpo.SignalOnClipPlayFinished.AddListener(PlayNextBackgroundClip);

            _musicSpo.SignalOnClipPlayFinished.AddListener(FreeMusicPlayebleObject);
            _musicSpo.Play(clip, false, MusicMixerGroup, FadeDuration, FadeDuration);
        }

        /// <summary>
        /// Frees each music object when it signals finish, whether it ended by crossfade or by a
        /// stop.
        /// </summary>
        protected virtual void FreeMusicPlayebleObject(SoundPlayObject sender)
        {
            sender.FreeObject();
        }

        /// <summary>
        /// Returns null when there is no playlist. Random mode picks over every index, since the
        /// int Range excludes its upper bound, and it may repeat the current clip. Otherwise it
        /// takes the clip after _currentPlayingClip and wraps at Count.
        /// </summary>
        protected virtual AudioClip GetNextBackgroundClip()
        {
            if (_currentLevelPlaylist == null)
                return null;

            if (IsRandomClip)
                return _currentLevelPlaylist.Playlist[UnityEngine.Random.Range(0, _currentLevelPlaylist.Playlist.Count)];

            var nextIndex = (_currentPlayingClip + 1) % _currentLevelPlaylist.Playlist.Count;
            return _currentLevelPlaylist.Playlist[nextIndex];
        }

        /// <summary>
        /// Only scenes with a matching playlist change anything: the playlist is swapped and the
        /// current music fades out over FadeDuration. Other scenes keep the previous playlist and
        /// music.
        /// </summary>
        private void OnSeceneWasLoaded(Scene scene, LoadSceneMode sceneMode)
        {
            var sceneMusicPlaylist = BackgroundMusicPlaylists.Find(curr => curr.LevelName == scene.name);
            if (sceneMusicPlaylist != null)
            {
                _currentLevelPlaylist = sceneMusicPlaylist;

                if (_musicSpo != null)
                    _musicSpo.Stop(FadeDuration);
            }
        }

        /// <summary>
        /// Only this overload honours preloading; while the flag is set, the clip waits in
        /// _audioClips for PlaySavedSounds.
        /// </summary>
        public void PlaySfx(AudioClip clip)
        {
            if(_isPreloading)
            {
                _audioClips.Add(clip);
                return;
            }
            PlaySfx(clip, false);
        }

        /// <summary>
        /// Plays the clip only if no earlier PlaySfxSingle for the same clip is still playing.
        /// Plays started through the other PlaySfx overloads are not counted.
        /// </summary>
        public void PlaySfxSingle(AudioClip clip)
        {
            if (_singlePlayingClips.Contains(clip)) return;
            var soundPlayObject = PlaySfx(clip, false);
            if (soundPlayObject == null)
                return;
            _singlePlayingClips.Add(clip);
            soundPlayObject.SignalOnClipPlayFinished.AddListener(OnSingleClipPlayFinished);
        }

        /// <summary>
        /// Uses the object's CurrentClip as the key, so the clip must still be assigned when the
        /// finish signal reaches here.
        /// </summary>
        private void OnSingleClipPlayFinished(SoundPlayObject soundPlayObject)
        {
            _singlePlayingClips.Remove(soundPlayObject.CurrentClip);
        }

        public SoundPlayObject PlaySfx(AudioClip clip, bool loop)
        {
            return PlaySfx(clip, loop, 1f, 1f);
        }

        /// <summary>
        /// Takes a pooled object, registers it under the clip, and plays it without fades on the
        /// effects group. Pitch and volume are set before Play so the first frame already uses
        /// them, and SetVolume also sets the level that Play applies. Returns null for a missing
        /// clip or when the pool gives no object.
        /// </summary>
        public SoundPlayObject PlaySfx(AudioClip clip, bool loop, float volume, float pitch = 1f)
        {
            if (clip == null) return null; // a sound not in the build (LoadSfx found none) is not played
            var obj = _soundsPlayerPull.GetInstance() as SoundPlayObject;
            if (obj == null) return null;
            obj.SignalOnClipPlayFinished.AddListener(OnSfxFinished);
            AddSpoToPlayingList(clip, obj);

            obj.SetPitch(pitch);
            obj.SetVolume(volume);
            obj.Play(clip, loop, SfxMixerGroup);
            return obj;
        }
        /// <summary>
        /// Shared finish path, also used by StopSfx. The object is untracked before it is freed,
        /// because the removal looks it up by its CurrentClip.
        /// </summary>
        protected virtual void OnSfxFinished(SoundPlayObject spo)
        {
            RemoveSpoFromPlayingList(spo);
            spo.FreeObject();
        }

        /// <summary>
        /// Walks the list backwards because each OnSfxFinished removes an entry, and removing the
        /// last entry deletes the key, hence the check. With two objects, i=1 frees the second,
        /// then i=0 frees the first and deletes the key, and the method returns.
        /// </summary>
        public void StopSfx(AudioClip clip)
        {
            if (!_playingClips.ContainsKey(clip))
                return;

            for (var i = _playingClips[clip].Count - 1; i >= 0; i--)
            {
                var obj = _playingClips[clip][i];
                OnSfxFinished(obj);
                if (!_playingClips.ContainsKey(clip))
                    return;
            }
        }

        /// <summary>
        /// Applies to every object now playing this clip, and becomes each one's FadeVolume. Clips
        /// that are not playing are ignored.
        /// </summary>
        public void SetSfxVolume(AudioClip clip, float volume)
        {
            if (!_playingClips.ContainsKey(clip))
                return;

            for (var i = 0; i < _playingClips[clip].Count; i++)
            {
                var obj = _playingClips[clip][i];
                obj.SetVolume(volume);
            }
        }

        public void SetSfxPitch(AudioClip clip, float pitch)
        {
            if (!_playingClips.ContainsKey(clip))
                return;

            for (var i = 0; i < _playingClips[clip].Count; i++)
            {
                var obj = _playingClips[clip][i];
                obj.SetPitch(pitch);
            }
        }

        /// <summary>
        /// Each clip maps to every live object playing it, so the same clip can play several times
        /// at once.
        /// </summary>
        protected virtual void AddSpoToPlayingList(AudioClip clip, SoundPlayObject obj)
        {
            if (_playingClips.ContainsKey(clip))
                _playingClips[clip].Add(obj);
            else
            {
                var clipWithCount = new List<SoundPlayObject> { obj };
                _playingClips.Add(clip, clipWithCount);
            }
        }
        /// <summary>
        /// Drops the clip's key once its list is empty, so ContainsKey stays a test for whether
        /// that clip is playing.
        /// </summary>
        protected virtual void RemoveSpoFromPlayingList(SoundPlayObject obj)
        {
            if (!_playingClips.ContainsKey(obj.CurrentClip))
                return;

            _playingClips[obj.CurrentClip].Remove(obj);

            if (_playingClips[obj.CurrentClip].Count <= 0)
                _playingClips.Remove(obj.CurrentClip);
        }
        #endregion

        #region Fields
        #region Inspector

        [SerializeField]
        public List<LevelPlaylist> BackgroundMusicPlaylistsInspector =
            new List<LevelPlaylist>();
        #endregion
        #endregion

        #region Properties
        #region Serilizable
        public AudioMixer SoundsMixer;
        public AudioMixerGroup MasterGroup;
		public AudioMixerGroup MusicMixerGroup;
        public AudioMixerGroup SfxMixerGroup;
        #endregion

        #region NoSerializable
        //Variables
        public SoundPlayObject SoundPlayObjectPrefab;
        /// <summary>
        /// Created in Awake, so no sound can play before Awake has run.
        /// </summary>
        private IObjectsPull _soundsPlayerPull;
        public List<AudioClip> PreloadedSfx;
        /// <summary>
        /// Set only by OnSeceneWasLoaded, and null until a scene with a matching playlist loads;
        /// while it is null, no music plays.
        /// </summary>
        private LevelPlaylist _currentLevelPlaylist;
        /// <summary>
        /// When true, LoadSfx caches by name, including loads that return null.
        /// </summary>
        public bool UseCachedLoadSfx = true;

        public bool IsRandomClip;
        public float FadeDuration;
        [Range(0f, 1f)]
        public float StartMusicVolume;
        [Range(0f, 1f)]
        public float StartSfxVolume;

        /// <summary>
        /// Mixer floor in decibels, used for mute and for a volume of 0.
        /// </summary>
        private const float MinSoundLevel = -80f;
        private const float MaxSoundLevel = 0f;

        #endregion
        public string PathToSfxFolder;
        public string PathToMusicFolder;
        private bool _isSoundMuted;
        private bool _isMusicMuted;
        private bool _isSfxMuted;
        /// <summary>
        /// These hold mixer levels in decibels, not the 0..1 values passed to the setters.
        /// </summary>
        private float _currentMusicVolume;
        private float _currentSfxVolume;
        private float _currentSoundVolume;
        /// <summary>
        /// The most recently started music object. A crossfade replaces it while the previous
        /// object is still fading.
        /// </summary>
        private SoundPlayObject _musicSpo;
        /// <summary>
        /// Index of the last chosen clip; -1 means no chain is running, and unmuting then restarts
        /// the music. The field starts at 0, so unmuting before any start triggers nothing.
        /// </summary>
        private int _currentPlayingClip;
        /// <summary>
        /// Maps each clip to its live effect objects; entries are added in PlaySfx and removed in
        /// RemoveSpoFromPlayingList.
        /// </summary>
        private readonly Dictionary<AudioClip, List<SoundPlayObject>> _playingClips =
            new Dictionary<AudioClip, List<SoundPlayObject>>();

        /// <summary>
        /// Clips started through PlaySfxSingle that have not finished yet.
        /// </summary>
        private readonly List<AudioClip> _singlePlayingClips = new List<AudioClip>();

        #endregion

        /// <summary>
        /// Effects queued during preloading. The queue is cleared when preloading starts, when it
        /// is flushed, and by StopPlayBackgroundMusic.
        /// </summary>
        private readonly List<AudioClip> _audioClips = new List<AudioClip>();

        private Dictionary<string, AudioClip> _cachedAudioClips = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Builds the path as PathToSfxFolder + "/" + name, so "Sfx" and "Hit" give "Sfx/Hit" under
        /// a Resources folder. A load that returns null is cached too, so later calls return null
        /// without retrying. With caching off, every call loads again.
        /// </summary>
        public AudioClip LoadSfx(string sfxName)
        {
            if (UseCachedLoadSfx && _cachedAudioClips.ContainsKey(sfxName))
                return _cachedAudioClips[sfxName];

            var clip = Resources.Load<AudioClip>(PathToSfxFolder + "/" + sfxName);

            if (UseCachedLoadSfx)
                _cachedAudioClips.Add(sfxName, clip);

            return clip;
        }

        /// <summary>
        /// Uses the same path scheme under PathToMusicFolder, and results are never cached.
        /// </summary>
        public AudioClip LoadMusic( string musicName)
        {
            var clip = Resources.Load<AudioClip>(PathToMusicFolder + "/" + musicName);
            return clip;
        }
    }
}
