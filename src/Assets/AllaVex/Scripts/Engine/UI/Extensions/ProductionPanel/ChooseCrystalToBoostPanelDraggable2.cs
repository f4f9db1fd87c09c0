using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;

/// <summary>
/// The panel of crystal boosters that the boost button of a factory or mine panel opens: one draggable booster of
/// each color with the player's count of that crystal. The production panel tells which colors its slots can't
/// take now (blocked) and refreshes it.
/// </summary>
public class ChooseCrystalToBoostPanelDraggable2 : strange.extensions.mediation.impl.View
{
    [SerializeField]
    private DraggableBooster _redBooster;

    [SerializeField]
    private DraggableBooster _greenBooster;

    [SerializeField]
    private DraggableBooster _blueBooster;

    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    public bool RedIsBlocked { get; set; }

    public bool GreenIsBlocked { get; set; }

    public bool BlueIsBlocked { get; set; }

    private int _redCount;
    private int _greenCount;
    private int _blueCount;

    /// <summary>Shows the boosters' blocked states, and (unless told not to) reads the player's crystal counts again.</summary>
    public void Refresh(bool updateCounts = true)
    {
        if (updateCounts)
        {
            _redCount = GetCrystalCount(ECrystallColor.CRYSTAL_RED);
            _greenCount = GetCrystalCount(ECrystallColor.CRYSTAL_GREEN);
            _blueCount = GetCrystalCount(ECrystallColor.CRYSTAL_BLUE);
        }

        RefreshBooster(_redBooster, _redCount, RedIsBlocked);
        RefreshBooster(_greenBooster, _greenCount, GreenIsBlocked);
        RefreshBooster(_blueBooster, _blueCount, BlueIsBlocked);
    }

    public void SwitchVisibility()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private int GetCrystalCount(ECrystallColor color)
    {
        return jPlayerProfile != null && jPlayerProfile.PlayerResources != null
            ? jPlayerProfile.PlayerResources.GetCrystalCount(color)
            : 0;
    }

    private static void RefreshBooster(DraggableBooster booster, int count, bool isBlocked)
    {
        if (booster != null)
        {
            booster.SetState(count, isBlocked);
        }
    }
}
