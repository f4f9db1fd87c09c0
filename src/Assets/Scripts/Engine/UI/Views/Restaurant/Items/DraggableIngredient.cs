/*
 * Shows a draggable ingredient icon that the player pulls out of its slot. Init sets its type and
 * sprite, a drag reparents it to the dragging container and fades it in, and releasing fades it
 * out and then returns it, invisible, to its default container. IsActived is true only from the
 * start of a drag until the delayed Deactivate runs.
 */
namespace Assets.Scripts.Engine.UI.Views.Restaurant.Items
{
	using Assets.LanraRa.SoundManager;
	using Assets.Scripts.Engine.UI.Views.Restaurant.Utils;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class DraggableIngredient : View, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private RectTransform _rectTransform = null;
		[SerializeField] private Transform _draggingContainer = null;
		[SerializeField] private Transform _defaultContainer = null;
		[SerializeField] private Image _imageIngredient = null;

		private IngredientType _ingredientType;

		#region DI
		[Inject]
		public ISoundManager jSoundManager { get; set; }
		#endregion

		public bool IsActived { get; private set; }

		public void Init(IngredientType type, Sprite sprite)
		{
			this._ingredientType = type;
			this._imageIngredient.sprite = sprite;
		}

		public void Deactivate()
		{
			this.IsActived = false;
			// Reparenting before zeroing localPosition puts the icon back at the default
			// container's origin, which undoes every Translate applied during the drag.
			this._rectTransform.SetParent(this._defaultContainer);
			this._rectTransform.localPosition = Vector3.zero;
			this._imageIngredient.canvasRenderer.SetAlpha(0f);
		}

		public void HideAndDeactivate()
		{
			// The fade ignores time scale, since the third argument is true, and Deactivate is
			// scheduled after the same FadeTime, so the icon is moved back only once the fade has
			// had time to finish.
			this._imageIngredient.CrossFadeAlpha(0f, RestaurantConst.FadeTime, true);
			this.ProcessAfterDelay(RestaurantConst.FadeTime, this.Deactivate);
		}

		public IngredientType IngredientType => this._ingredientType;

		// Drag & drop handlers  ------------------------------
		public void OnBeginDrag(PointerEventData eventData)
		{
			if(jSoundManager.LoadSfx(this.IngredientTakenSound) is var clip && clip != null)
			{
				jSoundManager.PlaySfx(clip);
			}

			// Stops any coroutine still running on this view before the icon becomes active again.
			this.StopAllCoroutines();
			IsActived = true;
			this._rectTransform.SetParent(this._draggingContainer);
			this._imageIngredient.CrossFadeAlpha(1f, RestaurantConst.FadeTime, true);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (this.IsActived)
			{
				// Moves by the pointer's per-frame delta, so the icon keeps its offset from the
				// pointer instead of snapping to it.
				this._rectTransform.Translate(eventData.delta);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			this.HideAndDeactivate();
		}

		protected string IngredientTakenSound => "ingredient_taken_01";
	}
}
