/*
 * Sets the city background music and loads the start city map. If a clip named CityMusic loads, it
 * replaces the first entry of the first playlist and music starts. The command then stays
 * retained, listens on SignalOnCityMapLoaded and asks the game manager for the profile's city
 * sector. When the map signal arrives, it unsubscribes, reports a preloader step and releases.
 */
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.BuildingSystem.CityMap.Highlightings;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.command.impl;
using UnityEngine;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
  public class LoadStartCityMapCommand : Command
  {
    [Inject]
    public IGameManager jGameManager { get; set; }

    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    [Inject]
    public IDebug jDebug { get; set; }

    [Inject]
    public IBusinessSectorsData jSectorsData { get; set; }

    [Inject]
    public SignalOnCityMapLoaded jSignalOnCityMapLoaded { get; set; }

    [Inject]
    public StepPreloaderSignal jStepPreloaderSignal { get; set; }

    [Inject("HappinessHighlightController")]
    public IMapObjectsHighlightController jHappinessHighlightController { get; set; }

    [Inject("PowerPlantHighlightController")]
    public IMapObjectsHighlightController jPowerHighlightController { get; set; }

    [Inject("FoodSupplyHighlightController")]
    public IMapObjectsHighlightController jFoodSupplyHighlightController { get; set; }

    [Inject]
    public ISoundManager jSoundManager { get; set; }

    public override void Execute()
    {
      this.Retain();
      AudioClip audioClip = this.jSoundManager.LoadMusic("CityMusic");
      // The comparison is done on UnityEngine.Object, so a destroyed clip also counts as null, and
      // the current music is left as it was.
      if ((Object) audioClip != (Object) null)
      {
        // Requires at least one playlist holding at least one entry.
        this.jSoundManager.BackgroundMusicPlaylists[0].Playlist[0] = audioClip;
        this.jSoundManager.StartPlayBackgroundMusic();
      }
      this.jDebug.LogCommandRetrainRelease("Load City Global", true);
      // The listener is attached before the load request, so a map signal raised during that call
      // is still caught.
      this.jSignalOnCityMapLoaded.AddListener(new System.Action<Id<IPlayerProfile>, IUserCity, ICityMap>(this.OnLoadMap));
      // Always requests business sector id 1 of the profile's city.
      this.jGameManager.LoadCurrentUserCityMapSector(this.jPlayerProfile.UserCity.Id, new Id<IBusinessSector>(1));
    }

    private void OnLoadMap(Id<IPlayerProfile> profileId, IUserCity currentCity, ICityMap currentCityMap)
    {
      // A new delegate for the same method and target compares equal, so this removes the listener
      // added in Execute. It keeps later map loads from re-running this handler and releasing
      // again.
      this.jSignalOnCityMapLoaded.RemoveListener(new System.Action<Id<IPlayerProfile>, IUserCity, ICityMap>(this.OnLoadMap));
      this.jDebug.LogCommandRetrainRelease("LoadStartCityMapCommand", false);
      this.jStepPreloaderSignal.Dispatch("On city map data loaded");
      this.Release();
    }
  }
}
