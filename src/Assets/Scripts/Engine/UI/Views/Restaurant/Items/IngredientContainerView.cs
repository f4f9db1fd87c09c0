/*
 * Shows one ingredient slot as a row of identical images, one for each unit still available, and
 * owns the DraggableIngredient the player drags out of it. Init picks the sprite for the
 * ingredient type and fills the slot. Each RemoveIngredient hides one image, and emptying the slot
 * starts a once-per-second coroutine countdown that blocks dragging until the slot refills to its
 * initial count.
 */
namespace Assets.Scripts.Engine.UI.Views.Restaurant.Items
{
	using AllaVex.Engine.UI.Components;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
	using System.Collections;
	using System.Collections.Generic;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	public class IngredientContainerView : MonoBehaviour
	{
		[SerializeField] private List<IngredientSpriteType> _spriteTypes = null;
		[SerializeField] private List<Image> _ingredientImages = null;
		[SerializeField] private DraggableIngredient _draggableIngredient = null;
		[SerializeField] private GameObject _cooldownTimer = null;
		[SerializeField] private TextMeshProUGUI _timerText = null;
		[SerializeField] private PriceButton _skipButton = null;
		
		private int _count;
		private int _availableAmount;
		private int _cooldownTime;

		/// <summary>
		/// Cached once so the countdown loop reuses one wait object instead of allocating a new one
		/// every second.
		/// </summary>
		private WaitForSeconds _waitForOneSecond;

		public DraggableIngredient DraggableIngredient => this._draggableIngredient;

		public bool IsNotEmpty => this._availableAmount > 0;

		private void Awake()
		{
			_waitForOneSecond = new WaitForSeconds(1);
		}

		private void Start()
		{
			this._skipButton.gameObject.SetActive(false);
		}

		public void Init(IngredientType type, int count, int cooldownTime)
		{
			this.SetSprite(type);
			this._count = count;
			this._availableAmount = count;
			this._cooldownTime = cooldownTime;

			this.UpdateIngredients();
			this._cooldownTimer.SetActive(false);
		}

		public void RemoveIngredient()
		{
			// Calls on an empty slot are ignored, so the count never goes below zero and the
			// cooldown starts only once each time the slot empties.
			if(this._availableAmount <= 0)
			{
				return;
			}

			this._availableAmount--;
			this.UpdateIngredients();

			if(this._availableAmount <= 0)
			{
				this.SetCooldown();
			}
		}

		public void ResetIngredients()
		{
			this._availableAmount = this._count;
			this.UpdateIngredients();
		}

		private void SetSprite(IngredientType type)
		{
			Sprite sprite = null;
			for(int i = 0; i < this._spriteTypes.Count; i++)
			{
				IngredientSpriteType ingredientSpriteType = this._spriteTypes[i];
				// The first entry with a matching type wins. With no match the sprite stays null
				// and is still applied to every image and to the draggable icon.
				if (ingredientSpriteType.Type == type)
				{
					sprite = ingredientSpriteType.Sprite;
					break;
				}
			}

			for(int i = 0; i < this._ingredientImages.Count; i++)
			{
				Image image = this._ingredientImages[i];
				image.sprite = sprite;
			}

			this._draggableIngredient.Init(type, sprite);
		}

		private void UpdateIngredients()
		{
			for(int i = 0; i < this._ingredientImages.Count; i++)
			{
				Image image = this._ingredientImages[i];
				// Image i stays visible only while i < _availableAmount: with 5 images and 3 left,
				// images 0 to 2 show and images 3 and 4 hide.
				image.gameObject.SetActive(i < this._availableAmount);
			}
		}

		private void SetCooldown()
		{
			StartCoroutine(this.StartCooldownTimer());
		}

		private IEnumerator StartCooldownTimer()
		{
			this._cooldownTimer.SetActive(true);
			this._draggableIngredient.HideAndDeactivate();

			var graphic = this._draggableIngredient.GetComponent<Graphic>();
			// Turning off raycasts on the draggable's Graphic keeps it from receiving drag events
			// during the cooldown; a Graphic must sit on that same object.
			graphic.raycastTarget = false;

			this._timerText.text = UiUtilities.GetFormattedTimeFromSeconds_M_S(_cooldownTime);
			var secondsLeft = _cooldownTime;
			// Example: a cooldown of 90 shows the formatted 90, then 89 after one second, down to
			// 0 after about 90 seconds. A cooldown of 0 or less skips the loop and refills the
			// slot at once.
			while (secondsLeft > 0)
			{
				yield return this._waitForOneSecond;
				secondsLeft--;
				this._timerText.text = UiUtilities.GetFormattedTimeFromSeconds_M_S(secondsLeft);
			}

			graphic.raycastTarget = true;
			this.ResetIngredients();
			this._cooldownTimer.SetActive(false);
		}
	}

	[System.Serializable]
	public class IngredientSpriteType
	{
		public IngredientType Type;
		public Sprite Sprite;
	}
}
