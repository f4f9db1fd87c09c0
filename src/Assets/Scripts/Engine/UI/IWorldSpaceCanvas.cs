using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using AllaVex.Engine.UI.Components;
using AllaVex.Engine.UI.Views.WorldSpaceUI;

namespace AllaVex.Engine.UI
{
    /// <summary>
    /// The canvas of the city map's world-space UI (implemented by <see cref="WorldSpaceCanvas"/>): hands out the
    /// indicators, effects and bars shown over the map objects from its pools and takes them back.
    /// </summary>
    public interface IWorldSpaceCanvas
    {
        ReadyProductsIndicator ReadyProudctsController { get; }

        void SetAttentionsColliders(bool isActive);

        BuildingStatesAttentionView GetAttentionView();

        void RemoveBuildingStatesAttentionView(BuildingStatesAttentionView view);

        void OrderBuildingStatesAttentionViews();

        UpgradeAbilityView GetUpgradeAbilityView();

        BuildingDowntimeEffect GetDowntimeItem();

        WorkInProgressEffect GetWorkInProgressItem();

        BuildingSpeedUpEffect GetSpeedFxItem();

        BuildingUpgradeEffect GetUpgradeFxItem();

        BuildingSatisfactionChangeEffect GetSatisfactionChangeItem();

        RoadFinishedEffect GetRoadFinishedItem();

        SubSectorUnlockEffect GetSubSectorUnlockItem();

        ConstractionProgressBar GetConstractionProgressBar();

        void RemoveConstractionProgressBar(ConstractionProgressBar bar);

        void OrderProgressBars();

        SubSectorUI GetLockedSubSectorBar();

        NonPlayableBuildUI GetNonPlayableBuildingBar();

        HintOverObjectUI GetHintOverOject();

        MapObjectLooker GetEndRoadTile(bool isHead);

        AoeHiglightParticle GetSupplyParticle();

        AoeHiglightParticle GetHappinessParticle();

        AoeHiglightParticle GetEnergyParticle();
    }
}
