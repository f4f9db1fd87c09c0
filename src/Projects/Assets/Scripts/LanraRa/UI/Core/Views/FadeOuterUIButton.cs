using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.LanraRa.UI.Core.Views
{
    /// <summary>
    /// The fade that the UI manager lays behind the top panel that fades the screen (<see cref="UIPanelView.IsAutoFading"/>):
    /// <see cref="Set"/> puts it in the panel's container right under the panel, plain or as a gradient; a tap on it
    /// (<see cref="OnClick"/>) closes the top panel if that one closes by itself. The UI manager hides it when no
    /// fading panel is left.
    /// </summary>
    public class FadeOuterUIButton : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>The image of the fade, which also catches the taps.</summary>
        [SerializeField] private Image _gradientFadeImage;

        /// <summary>The picture of the gradient fade; the plain fade has <see cref="_plainSprite"/>.</summary>
        [SerializeField] private Sprite _gradientSprite;
        [SerializeField] private Sprite _plainSprite;

        private readonly UnityEvent _onClick = new UnityEvent();

        public Image GradientFadeImage
        {
            get { return _gradientFadeImage; }
        }

        /// <summary>Invoked when the player taps the fade.</summary>
        public UnityEvent OnClick
        {
            get { return _onClick; }
        }

        /// <summary>The depth of the panel the fade lies under.</summary>
        public int Depth { get; private set; }

        /// <summary>The fade shows as a gradient (else plain).</summary>
        public bool IsGradient { get; private set; }

        /// <summary>Shows the fade in <paramref name="parent"/> right under <paramref name="panel"/>.</summary>
        public void Set(Transform parent, Transform panel, int depth, bool isGradient)
        {
            Depth = depth;
            IsGradient = isGradient;

            gameObject.SetActive(true);
            transform.SetParent(parent, false);

            var panelIndex = panel.GetSiblingIndex();
            var index = transform.GetSiblingIndex();
            transform.SetSiblingIndex(index < panelIndex ? panelIndex - 1 : panelIndex);

            if (_gradientFadeImage != null)
            {
                _gradientFadeImage.sprite = isGradient ? _gradientSprite : _plainSprite;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onClick.Invoke();
        }
    }
}
