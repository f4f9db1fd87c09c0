/*
 * Shows the world-space info bar for a non-playable building when it is tapped. Every instance
 * listens to the shared tap signal but opens the bar only for itself. It does so only after the
 * hard tutorial is completed, and only when the construction controller has no selected object and
 * is not in road-building mode.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.mediation.impl;

using UnityEngine;

public class NonPlayableBuildingView : View
{
    private CacheMonobehavior _cacheMonobehavior;
    public MeshFilter Mesh;
    /// <summary>
    /// Prevents a second PostConstruct call from adding the tap listener again.
    /// </summary>
    private bool _isPostConstructed;

    #region Injections

    [Inject]
    public SignalOnNonPlayableBuildTap jSignalOnNonPlayableBuildTap { get; set; }

    [Inject]
    public IHardTutorial jHardTutorial { get; set; }

    [Inject]
    public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }

    [Inject]
    public IConstructionController jConstructionController { get; set; }
    #endregion

    public CacheMonobehavior CacheMonobehavior
    {
        get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
    }


    [PostConstruct]
    public void PostConstruct()
    {
        if (_isPostConstructed) return;

        _isPostConstructed = true;
        jSignalOnNonPlayableBuildTap.AddListener(OnNonPlayableBuildTap);
    }

    private void OnNonPlayableBuildTap(NonPlayableBuildingView view)
    {
        if (!jHardTutorial.IsTutorialCompleted)
            return;
        if (jConstructionController.IsCurrentlySelectObject || jConstructionController.IsRoadBuildingMode)
            return;
        // The signal reaches every instance, so the reference comparison keeps only the tapped
        // building.
        if (view != this)
            return;
        var uiBar = jWorldSpaceCanvas.GetNonPlayableBuildingBar();
        uiBar.Init(this);
    }
}
