/*
 * Power station building of the global sector that shows one solar-panel object per level. A tap
 * while unlocked opens the upgrade panel or, at the upgrade limit, a max-level hint. Every
 * set-on-map call re-syncs the panels, including the upgrade and build-finish refreshes. When a
 * build finishes for this station, it plays either the speed-up or the upgrade effect; each effect
 * is fetched once from the world-space canvas and reused.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.Engine.UI.Views.UpgradePanel;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using UnityEngine;


namespace AllaVex.Engine.BuildingSystem.GlobalCityMap
{
    public class PowerStationView : AGlobalCityBuildingView
    {
        /// <summary>
        /// Ordered panel objects; index i is visible when i is below the station level.
        /// </summary>
        [SerializeField]
        private List<GameObject> _solarPanels;

        public PowerStationView()
        {
        }

        /// <summary>
        /// Null when the model is not an IPowerStationMapObject, in which case UpdateSolarPanels
        /// does nothing.
        /// </summary>
        private IPowerStationMapObject PowerStationMapObject
        {
            get { return MapObjectModel as IPowerStationMapObject; }
        }

        public bool IsInitilized { get; protected set; }

        private BuildingSpeedUpEffect BuildingSpeedUpEffect { get; set; }

        private BuildingUpgradeEffect BuildingUpgradeEffect { get; set; }

        public override void OnSettedOnMap(IMapObject model)
        {
            base.OnSettedOnMap(model);

            UpdateSolarPanels();
        }

        /// <summary>
        /// Requests the same two components as the base class.
        /// </summary>
        protected override List<string> GetComponentsNames()
        {
            return new List<string>()
            {
                typeof(BuildingAttentionComponent).Name,
                typeof(UpgradeAbilityComponent).Name
            };
        }

        protected override void OnBuildingTap()
        {
            // At the upgrade limit, a world-space hint with the localized max-level text is shown
            // over the building instead of the panel.
            if (!jMapObjectsGenerator.IsCanUpgrade(PowerStationMapObject))
            {
                var hintUI = jWorldSpaceCanvas.GetHintOverOject();
                hintUI.Init(this, Singleton<LocalizationMLS>.Instance.GetText("POWER_STATION_HINT_MAX_LEVEL_REACHED"));
                hintUI.SetTargetCustomRotation(new Vector3(30, 45, 0));
            }
            else
            {
                jUIManager.ShowPanel<Assets.Scripts.Engine.UI.Views.UpgradePanel.UpgradePanelView>(MapObjectModel);
            }
        }

        /// <summary>
        /// The base call re-runs OnSettedOnMap, so the level and solar panels are already updated
        /// before an effect plays.
        /// </summary>
        public override void OnMapObjectBuildingFinished(IMapObject mapObject)
        {
            base.OnMapObjectBuildingFinished(mapObject);

            if (mapObject.MapID == MapObjectModel.MapID)
            {
                // A skipped build gets the speed-up effect, and a normal finish gets the upgrade
                // effect.
                if (mapObject.IsSkipped)
                {
                    ShowSpeedUpEffect();
                }
                else
                {
                    ShowUpgradeFxEffect();
                }
            }
        }

        private void UpdateSolarPanels()
        {
            IPowerStationMapObject stationMapObject = PowerStationMapObject;
            if (stationMapObject == null)
            {
                return;
            }

            // Example: level 2 with four panels shows panels 0 and 1 and hides 2 and 3, while
            // level 0 hides them all.
            for (int i = 0; i < _solarPanels.Count; i++)
            {
                _solarPanels[i].SetActive((i < stationMapObject.Level));
            }
        }

        public void ShowSpeedUpEffect()
        {
            // Fetched lazily and kept for reuse; if the canvas returns null, nothing plays and the
            // next call asks again.
            if (BuildingSpeedUpEffect == null)
            {
                BuildingSpeedUpEffect = jWorldSpaceCanvas.GetSpeedFxItem();
            }

            if (BuildingSpeedUpEffect != null)
            {
                BuildingSpeedUpEffect.SetTarget(this);
                BuildingSpeedUpEffect.SetTargetCustomRotation(new Vector3(30, 0, 0));
                BuildingSpeedUpEffect.SetCustomScale(new Vector3(14, 1, 0));
                BuildingSpeedUpEffect.Play();
            }
        }

        public void ShowUpgradeFxEffect()
        {
            if (BuildingUpgradeEffect == null)
            {
                BuildingUpgradeEffect = jWorldSpaceCanvas.GetUpgradeFxItem();
            }

            if (BuildingUpgradeEffect != null)
            {
                BuildingUpgradeEffect.SetTarget(this);
                BuildingUpgradeEffect.SetTargetCustomRotation(new Vector3(30, 0, 0));
                BuildingUpgradeEffect.SetCustomScale(new Vector3(14, 1, 0));
                BuildingUpgradeEffect.Play();
            }
        }
    }
}
