/*
 * Satisfaction tooltip that plays a mood sound when shown. It displays daily tax income and a row
 * of happiness columns, all driven by the total happiness percent.
 */
using System.Collections.Generic;
using Assets.LanraRa.SoundManager;
using AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    public class HudTooltipSatisfaction : UiTooltipPanelView
    {
        [SerializeField]
        private TextMeshProUGUI _taxesText;

        [SerializeField]
        private List<HappyColumn> _happinessColumns;

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public ISoundManager jSoundManager { get; set; }

        [Inject]
        public IHappinessData jHappinessData { get; set; }

        private const string More60Sound = "icon_happy_more_60";
        private const string Less60Sound = "icon_happy_less_60";

        private const byte minHappinessBoundValue = 0;
        private const byte maxHappinessBoundValue = 100;

        public sealed override void Show()
        {
            base.Show();

            int percent = jHappinessData.TotalHappinessPercent;
            // Values below 60 pick the lower clip, so 59 plays the less-than-60 sound and 60 plays
            // the other. If the clip does not load, playback is skipped.
            AudioClip sfx = jSoundManager.LoadSfx(percent < 60 ? Less60Sound : More60Sound);
            if (sfx != null)
            {
                jSoundManager.PlaySfx(sfx);
            }
            UpdateToolTip();
        }

        public void UpdateToolTip()
        {
            _taxesText.text = jPlayerProfile.UserCity.CityTaxes.CoinsPerDay.ToString();

            // Only the first column gets the lower bound 0 and only the last gets the upper bound
            // 100. The list must hold at least one column, or the indexing throws.
            _happinessColumns[0].SetMinBound(minHappinessBoundValue);
            _happinessColumns[_happinessColumns.Count - 1].SetMaxBound(maxHappinessBoundValue);

            // currentTaxes holds the total happiness percent, not a tax value, and every column
            // receives the same number.
            int currentTaxes = jHappinessData.TotalHappinessPercent;
            foreach (var column in _happinessColumns)
			{
				column.SetColumn(currentTaxes);
			}
        }

    }
}
