/*
 * Shows a locked map building's name and the level at which it becomes available, with a picture
 * loaded from Resources, but only for building types in the serialized id-to-path list. A caller
 * runs Init first and shows the panel only when Init returns true. Show subscribes Hide to the
 * ground-tap, construct-state and preloader-cloud signals, and Hide unsubscribes it, so any of
 * those events closes the panel. The loaded texture is held in a static field shared by every
 * instance, and is unloaded on each Init and whenever the component is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using UnityEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using TMPro;
using UnityEngine.UI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

public class RepairBuildingSoonPanel : UIPanelView
{
    #region Injects

    [Inject] public IPlayerProfile jPlayerProfile { get; set; }
    [Inject] public IBuildingsUnlockData jBuildingsUnlockData { get; set; }
    [Inject] public IDebug jDebug { get; set; }
    [Inject] public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }
    [Inject] public SignalPreloaderCloudShowEnded jSignalPreloaderCloudShowEnded { get; set; }
    [Inject] public SignalOnGroundTap jSignalOnGroundTap { get; set; }

    #endregion

    [SerializeField] private TextMeshProUGUI _buildingTitle;
    [SerializeField] private TextMeshProUGUI _willBeAvailableText;
    /// <summary>
    /// Maps a map object type's numeric value to a Resources path; Init declines any type with no
    /// entry here.
    /// </summary>
    [SerializeField] private List<IdTextureDependency> _idSpriteDependency;
    [SerializeField] private RawImage _buildingRawImage;

    private IMapBuilding _buildingToUnlock;
    private static Texture _loadedTexture;

    /// <summary>
    /// True when any entry's ID equals the type's Value; an empty list gives false.
    /// </summary>
    private bool IsCustomSpriteExist(Id<IMapObjectType> mapObjectType)
    {
        return _idSpriteDependency.Any(idSpriteDependency => idSpriteDependency.ID == mapObjectType.Value);
    }

    public override void Show()
    {
        base.Show();
        jSignalOnGroundTap.AddListener(Hide);
        jSignalOnConstructControllerChangeState.AddListener(Hide);
        jSignalPreloaderCloudShowEnded.AddListener(Hide);
    }

    public override void Hide()
    {
        jSignalOnGroundTap.RemoveListener(Hide);
        jSignalOnConstructControllerChangeState.RemoveListener(Hide);
        jSignalPreloaderCloudShowEnded.RemoveListener(Hide);
        base.Hide();
    }

    /// <summary>
    /// Overload that ignores its flag, so Hide can be used where a bool-taking callback is
    /// expected.
    /// </summary>
    public void Hide(bool state)
    {
        Hide();
    }

    /// <summary>
    /// Returns false and leaves the panel unfilled when the type has no entry or the player has
    /// already reached its unlock level; otherwise it fills the title, level and picture and
    /// returns true.
    /// </summary>
    public bool Init(IMapBuilding buildingToUnlock)
    {
        // Runs before any check, so the previous picture is released even when this call returns
        // false.
        ClearTexture();

        if (!IsCustomSpriteExist(buildingToUnlock.ObjectTypeID))
        {
            return false;
        }

        _buildingToUnlock = buildingToUnlock;
        // UnlockLevels is read by index, so the type must have an entry. Example: with unlock
        // level 4, a current level of 4 or more returns false, while level 3 proceeds.
        if (jPlayerProfile.CurrentLevelData.CurrentLevel >=
            jBuildingsUnlockData.UnlockLevels[_buildingToUnlock.ObjectTypeID])
        {
            return false;
        }

        _buildingTitle.text = _buildingToUnlock.Name.ToUpper();
        // Shows the unlock level plus one, so an unlock level of 4 is displayed as 5.
        _willBeAvailableText.text =
            (jBuildingsUnlockData.UnlockLevels[_buildingToUnlock.ObjectTypeID] + 1).ToString();

        // This always finds an entry because IsCustomSpriteExist passed with the same predicate on
        // the same list; Find returns the first match.
        var patch = _idSpriteDependency
            .Find(dependency => dependency.ID == _buildingToUnlock.ObjectTypeID.Value).TexturePatch;

        if (!string.IsNullOrEmpty(patch))
        {
            _loadedTexture = Resources.Load(patch) as Texture;
            _buildingRawImage.texture = _loadedTexture;
        }
        else
        {
            // An empty path leaves the image that ClearTexture emptied, and Init still returns
            // true.
            jDebug.Log("Can't find texture");
        }

        return true;
    }

    private void ClearTexture()
    {
        _buildingRawImage.texture = null;
        Resources.UnloadAsset(_loadedTexture);
        _loadedTexture = null;
    }

    private void OnDisable()
    {
        ClearTexture();
    }
}
