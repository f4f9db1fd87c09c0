/*
 * Restarts the application by reloading the active scene. Execute registers a one-shot handler on
 * the cloud-show-ended signal, stops the background music and shows the reload preloader. Once the
 * preloader's cloud show ends, the handler clears the map views and the generator, stops and
 * unloads all bundles, destroys the sound manager component and loads the current scene again.
 */
using Assets.LanraRa.AssetBundles.Models.impl;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.command.impl;
using UnityEngine.SceneManagement;

public class CommandReloadApplication : Command
{
    [Inject]
    public IDebug Debug { get; set; }

    [Inject]
    public IGameManager jGameManager { get; set; }

    [Inject]
    public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

    [Inject]
    public ISoundManager SoundManager { get; set; }
    [Inject]
    public SignalPreloaderCloudShowEnded SignalPreloaderCloudShowEnded { get; set; }

    [Inject]
    public ShowPreloaderSignal jShowPreloaderSignal { get; set; }

    public override void Execute()
    {
        Debug.Log("CommandReloadApplication");
        // AddOnce runs the handler a single time. It is attached before the preloader is shown, so
        // the end-of-show dispatch reaches it.
        SignalPreloaderCloudShowEnded.AddOnce(() =>
                                              {
                                                  jGameManager.ClearMapViews();
                                                  jMapObjectsGenerator.Clear();
                                                  AssetBundleManager.Instance.StopLoadAndUnloadAllBundles(true);
                                                  // The injected interface is cast to the concrete
                                                  // SoundManager, so that Unity's Object.Destroy can
                                                  // remove it before the scene is loaded again.
                                                  var lSoundManager = SoundManager as Assets.LanraRa.SoundManager.SoundManager;
                                                  UnityEngine.Object.Destroy(lSoundManager);
                                                  // The scene is loaded again by the name of the scene
                                                  // that is active now.
                                                  SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                                              });

        SoundManager.BackgroundMusicFadeDuration = -1f;
        SoundManager.StopPlayBackgroundMusic();
        jShowPreloaderSignal.Dispatch(LoaderPanelType.ReloadGame);
    }
}
