/*
 * Applies app-wide settings at startup. It sets shader parameters from the camera zoom range, sets
 * up the ads wrapper with build settings and the player's id, and copies the sound mute flags from
 * the game settings. It keeps the screen awake, then reports the step to the preloader. Everything
 * runs synchronously inside Execute.
 */
using Assets.LanraRa.SoundManager;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using AllaVex.Engine;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.Settings.GameSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using strange.extensions.command.impl;
using UnityEngine;

namespace AllaVex.GameLogic.StartApplicationSequence
{
    public class CommandSetGlobalSettings : Command
    {
        [Inject]
        public IAdsWrapper AdsWrapper { get; set; }

        [Inject]
        public IPlayerProfile PlayerProfile { get; set; }

        [Inject]
        public IGlobalMapObjectViewSettings ViewSettings { get; set; }

        [Inject]
        public IBuildSettings BuildSettings { get; set; }

        [Inject]
        public ICamera Camera { get; set; }

        [Inject]
        public StepPreloaderSignal jStepPreloaderSignal { get; set; }

        [Inject]
        public ISoundManager jSoundManager { get; set; }

        [Inject]
        public IGameSettings jGameSettings { get; set; }

        [Inject]
        public IAuctionData AuctionData { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public IHintsSystem jHintsSystem { get; set; }

        public override void Execute()
        {
            // MaxZoom is passed first and MinZoom second.
            ViewSettings.SetGlobalShaderParams(Camera.MaxZoom, Camera.MinZoom);
            // The player's id value is turned into a string for the ads wrapper.
            AdsWrapper.Initialize(BuildSettings.FyberAndroidAppId, this.PlayerProfile.Id.Value.ToString(), BuildSettings.FyberAndroidSecurityToken);
            AdsWrapper.EnableDebug(true);

            // The mute flags are the inverse of the enabled settings. For example,
            // IsEffectsEnabled true gives IsSfxMuted false.
            jSoundManager.IsSfxMuted = !jGameSettings.IsEffectsEnabled;
            jSoundManager.IsMusicMuted = !jGameSettings.IsMusicEnabled;
            jSoundManager.BackgroundMusicFadeDuration = 2f;

            // The screen stays on from here until FinishInitAppSequenceCommand sets
            // ScreenSleepTimeout from the build settings.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Dispatched last, so the step is reported only after every setting above has been
            // applied.
            jStepPreloaderSignal.Dispatch("On setted global game settings");
        }
    }
}
