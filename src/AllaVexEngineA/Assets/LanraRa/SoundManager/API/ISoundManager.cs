/*
 * Declares the sound contract. It covers background music playlists with an optional random order
 * and a fade duration, and separate mute flags and volumes for all sound, for music and for
 * effects. It also covers starting and stopping the music, and playing, stopping, tuning and
 * loading effect clips by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LanraRa.SoundManager
{
    public interface ISoundManager
    {
        List<SoundManager.LevelPlaylist> BackgroundMusicPlaylists
        {
            get;
            set;
        }

        bool IsRandomBackgroundClip
        {
            get;
            set;
        }

        float BackgroundMusicFadeDuration
        {
            get;
            set;
        }

        bool IsSoundMuted
        {
            get;
            set;
        }

        bool IsMusicMuted
        {
            get;
            set;
        }

        bool IsSfxMuted
        {
            get;
            set;
        }

        float CurrentSoundVolume
        {
            get;
            set;
        }

        float CurrentMusicVolume
        {
            get;
            set;
        }

        float CurrentSfxVolume
        {
            get;
            set;
        }

        void StartPlayBackgroundMusic();

        void StopPlayBackgroundMusic();

        void PlaySfx(AudioClip clip);

        /// <summary>
        /// This overload returns a SoundPlayObject for the started playback, while the
        /// single-argument overload returns nothing.
        /// </summary>
        SoundPlayObject PlaySfx(AudioClip clip, bool loop);

        void PlaySfxSingle(AudioClip clip);

        /// <summary>
        /// When pitch is omitted it defaults to 1.0f, so callers that give only a volume keep
        /// Unity's normal playback pitch.
        /// </summary>
        SoundPlayObject PlaySfx(AudioClip clip, bool loop, float volume, float pitch = 1.0f);

        /// <summary>
        /// StopSfx, SetSfxVolume and SetSfxPitch choose the effect by its AudioClip, not by a
        /// returned SoundPlayObject.
        /// </summary>
        void StopSfx(AudioClip clip);

        void SetSfxVolume(AudioClip clip, float volume);

        void SetSfxPitch(AudioClip clip, float pitch);

        AudioClip LoadSfx(string sfxName);

        AudioClip LoadMusic(string musicName);
    }
}
