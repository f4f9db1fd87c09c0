/*
 * UpdateItem binds a condition together with the services and the signal used to draw it and react
 * to it. It shows exactly one of three images, chosen by the condition type and a positive
 * requirement Id. It then fills the progress text and wires the button. OnClick later uses the
 * stored tooltip and signal. SetGrayScale tints all three images, whichever of them is shown.
 */
using Assets.LanraRa.Utilities;
using AllaVex.Engine.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.QuestsBuildingPanel
{
	/// <summary>
	/// The big icon of a quest card: what the quest's first condition asks for (the product to produce,
	/// the building to build, or the quest's own picture for other conditions) and its progress.
	/// A tap tells <see cref="SignalOnQuestRequirmentItemClick"/> and shows the condition's text in the tooltip.
	/// </summary>
	public class QuestConditionIcon : MonoBehaviour
	{
		/// <summary>
		/// UGUI multiplies an image's colour into its sprite, so this mid grey dims the icon, and
		/// white restores the sprite's own colours.
		/// </summary>
		private static readonly Color GrayColor = new Color(0.5f, 0.5f, 0.5f, 1f);

#pragma warning disable 649
		[SerializeField]
		private Image _productImage;
		[SerializeField]
		private TightPackedImage _buildingImage;
		[SerializeField]
		private Image _defaultImage;
		[SerializeField]
		private TextMeshProUGUI _progressText;
		[SerializeField]
		private Button _button;
#pragma warning restore 649

		/// <summary>
		/// Set by UpdateItem; a click before the first UpdateItem finds null and does nothing.
		/// </summary>
		private ICondition _condition;
		private SignalOnQuestRequirmentItemClick _signalOnItemClick;
		private QuestRequirementsTooltip _tooltip;

		public ICondition Condition
		{
			get { return _condition; }
		}

		public void UpdateItem(ICondition condition, IProductTextureContainer productTextureContainer,
			IBuildingsIconsManager buildingsIconsManager, SignalOnQuestRequirmentItemClick signalOnItemClick,
			QuestRequirementsTooltip tooltip)
		{
			_condition = condition;
			_signalOnItemClick = signalOnItemClick;
			_tooltip = tooltip;

			Requirement requirement = condition.GetConditionRequirement();

			// All three images are hidden first, so a reused icon never keeps the image of its
			// previous condition.
			_productImage.gameObject.SetActive(false);
			_buildingImage.gameObject.SetActive(false);
			_defaultImage.gameObject.SetActive(false);

			// A requirement Id of 0 or less selects the default image, even when the type is a
			// product or building type.
			if(requirement.Id > 0 && IsProductCondition(condition.ConditionType))
			{
				_productImage.sprite = productTextureContainer.GetProductSprite(new Id<Product>(requirement.Id));
				_productImage.gameObject.SetActive(true);
			}
			else if(requirement.Id > 0 && IsBuildingCondition(condition.ConditionType))
			{
				// The level is raised to at least 1: a condition at level 0 shows the level-1
				// building icon.
				_buildingImage.Image = buildingsIconsManager.GetBuildingSprite(new Id<IMapObjectType>(requirement.Id), Mathf.Max(1, condition.Level));
				_buildingImage.gameObject.SetActive(true);
			}
			else
			{
				_defaultImage.gameObject.SetActive(true);
			}

			if(_progressText != null)
			{
				// The current count is capped at the target from above only: CurrentCount 12 with
				// Count 10 shows "10/10".
				_progressText.text = string.Format("{0}/{1}", Mathf.Min(requirement.CurrentCount, requirement.Count), requirement.Count);
			}

			// Removing the handler before adding it keeps a single handler when the icon is
			// updated again.
			_button.onClick.RemoveListener(OnClick);
			_button.onClick.AddListener(OnClick);
		}

		public void SetGrayScale(bool isGray)
		{
			Color color = isGray ? GrayColor : Color.white;
			_productImage.color = color;
			_buildingImage.color = color;
			_defaultImage.color = color;
		}

		private void OnClick()
		{
			if(_condition == null)
			{
				return;
			}

			if(_tooltip != null)
			{
				// The tooltip is anchored at this icon and opens before the signal is dispatched.
				_tooltip.Show(_condition.Description, transform);
			}

			if(_signalOnItemClick != null)
			{
				_signalOnItemClick.Dispatch(_condition);
			}
		}

		private static bool IsProductCondition(ConditionTypes type)
		{
			return type == ConditionTypes.ProductProduced;
		}

		private static bool IsBuildingCondition(ConditionTypes type)
		{
			switch(type)
			{
			// Only these types draw a building icon; every other type except ProductProduced falls
			// through to the default image.
			case ConditionTypes.BuildingAchived:
			case ConditionTypes.BuildingsConstructed:
			case ConditionTypes.BuildingUnlocked:
			case ConditionTypes.CollectSoftCoinsFromCommercialBuildings:
			case ConditionTypes.CoverBuildingsWithAreaOfEffect:
			case ConditionTypes.UseCasinoFreeSpin:
			case ConditionTypes.ConnectBuildingToRoad:
				return true;
			default:
				return false;
			}
		}
	}
}
