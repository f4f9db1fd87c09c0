/*
 * Displays one selectable restaurant mode with its reward and bet. It shows the mode as unlocked
 * or locked by comparing the player's level with the mode's level, and reports the stored mode
 * through OnModeSelected when play is clicked.
 */
namespace Assets.Scripts.Engine.UI.Views.Restaurant.Items
{
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
	using System;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	public class ModeItem : MonoBehaviour
	{
		[SerializeField] private Image _imageForCooldown = null;
		[SerializeField] private GameObject _enabledContainer = null;
		[SerializeField] private GameObject _disabledContainer = null;

		[SerializeField] private TextMeshProUGUI _textRewardValue = null;
		[SerializeField] private TextMeshProUGUI _textBetValue = null;

		[SerializeField] private TextMeshProUGUI _textRequiresLevel = null;

		private RestaurantMode _restaurantMode;

		private static readonly Color32 ColorWhite164 = new Color32(255, 255, 255, 164);
		private static readonly Color32 ColorWhite0 = new Color32(255, 255, 255, 0);
		/// <summary>
		/// Starts as an empty handler so OnPlayClick can invoke it before anyone subscribes.
		/// </summary>
		public Action<RestaurantMode> OnModeSelected = m => { };

		public void OnPlayClick()
		{
			OnModeSelected(this._restaurantMode);
		}

		public void Set(RestaurantMode restaurantMode, int currentLevel)
		{
			this._restaurantMode = restaurantMode;

			this._textRewardValue.text = restaurantMode.Reward.ToString();
			this._textBetValue.text = restaurantMode.Bet.ToString();

			// The mode unlocks one level early: with currentLevel 4, a level-5 mode is enabled
			// because 4 + 1 >= 5, while a level-6 mode is locked. Exactly one of the two
			// containers is active.
			this._enabledContainer.SetActive(currentLevel + 1 >= restaurantMode.Level);
			this._disabledContainer.SetActive(currentLevel + 1 < restaurantMode.Level);
			this._textRequiresLevel.text = Singleton<LocalizationMLS>.Instance.GetText("BUILDINGSHOP_ITEM_LABEL_UNLOCKS_AT_LVL") + " " + restaurantMode.Level;
		}

		public void SetCooldownEnable(bool isCooldown, bool onlyBlock = false)
		{
			this._imageForCooldown.gameObject.SetActive(isCooldown);
			// A normal cooldown uses a semi-transparent white overlay, while onlyBlock keeps the
			// overlay active but fully transparent.
			this._imageForCooldown.color = !onlyBlock ? ColorWhite164 : ColorWhite0;
		}
	}
}
