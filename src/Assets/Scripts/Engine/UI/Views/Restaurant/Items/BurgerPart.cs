/*
 * One layer image of a burger stack. ResetWith places and hides it, and ShowIfNotYet fades it in
 * once per reset. Highlight briefly activates the layer and tints it to point at a missing
 * ingredient.
 */
using Assets.Scripts.Engine.UI.Views.Restaurant.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Restaurant.Items
{
    public class BurgerPart : MonoBehaviour
    {
        #region Inspector

        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private Image _image;

        #endregion

        #region MemberVariables

        /// <summary>
        /// Cleared by ResetWith so the fade-in plays once per burger.
        /// </summary>
        private bool _wasShowed;

        #endregion

        public GameObject GameObject
        {
            get { return _gameObject; }
        }

        public Transform Transform
        {
            get { return _rectTransform; }
        }

        /// <summary>
        /// Only alpha is set to zero; whether the object is active is left to the caller.
        /// </summary>
        public void ResetWith(Sprite sprite, float y)
        {
            _wasShowed = false;
            _rectTransform.localPosition = Vector3.up * y;
            _image.sprite = sprite;
            _image.SetNativeSize();
            HideWithoutFade();
        }

        public void StopCoroutines()
        {
            AnimationUtils.StopCoroutine(this);
        }

        public void Hide()
        {
            _image.CrossFadeAlpha(0, 0.3f, true);
        }

        public void ShowIfNotYet()
        {
            if (!_wasShowed)
            {
                _wasShowed = true;
                Show();
            }
        }

        /// <summary>
        /// The layer tints over 0.8 seconds and is deactivated after the same 0.8 seconds, so the
        /// highlight is only a brief hint.
        /// </summary>
        public void Highlight()
        {
            _gameObject.SetActive(true);
            AnimationUtils.Highlight(
                this,
                _image,
                0.8f,
                RestaurantConst.ColorWhite0,
                Color.white);
            AnimationUtils.ProcessAfterDelay(this, 0.8f, DeactivateThisPart);
        }

        public void DeactivateThisPart()
        {
            _gameObject.SetActive(false);
        }

        #region Private methods

        private void HideWithoutFade()
        {
            _image.canvasRenderer.SetAlpha(0);
        }

        /// <summary>
        /// Alpha is zeroed first so the fade always starts from fully transparent.
        /// </summary>
        private void Show()
        {
            HideWithoutFade();
            _image.CrossFadeAlpha(1, 0.3f, true);
        }

        #endregion
    }
}
