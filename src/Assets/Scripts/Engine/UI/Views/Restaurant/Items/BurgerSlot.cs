/*
 * A pointer-sensitive holder for a BurgerItem. Pointer entry is forwarded to an inspector-assigned
 * event. The slot can flash its own highlight image, or ask its burger to highlight the next
 * missing part.
 */
using Assets.Scripts.Engine.UI.Views.Restaurant.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Items
{
    public class BurgerSlot : MonoBehaviour, IPointerEnterHandler 
    {
        #region Inspector

        [SerializeField]
        private UnityEvent _onPointerEntered;

        [SerializeField] private BurgerItem _burgerItem;
        [SerializeField] private Image _imageHighlight;
        [SerializeField] private Transform _transform;
        
        #endregion
        
        public BurgerItem BurgerItem
        {
            get { return _burgerItem; }
        }

        public Transform Transform
        {
            get { return _transform; }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _onPointerEntered.Invoke();
        }
        
        #region Private methods

        /// <summary>
        /// Resets the highlight colour on every enable so a tint left by HighlightRight does not
        /// carry over.
        /// </summary>
        private void OnEnable()
        {
            _imageHighlight.canvasRenderer.SetColor(Color.white);
        }

        #endregion

        public void HighlightRight()
        {
            AnimationUtils.Highlight(this, _imageHighlight, 0.8f, Color.white, RestaurantConst.ColorRight);
        }

        /// <summary>
        /// Delegates to the burger, which highlights its first part that is not ready.
        /// </summary>
        public void HighlightWrong()
        {
            _burgerItem.HighlightNeed();
        }
    }
}
