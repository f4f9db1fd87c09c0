/*
 * Shows a one-line tooltip above a target UI element. It sets the text, moves onto the target's
 * position, lifts itself by half the target's world-space height, then activates.
 */
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Tooltips
{
    /// <summary>
    /// A tooltip of one line of text (<see cref="TooltipType.Simple"/>), shown above the element it points at.
    /// </summary>
    public class SimpleTooltip : View
    {
        [SerializeField] private TextMeshProUGUI _message;

        public void HideTooltip()
        {
            gameObject.SetActive(false);
        }

        public void ShowTooltip(string message, RectTransform target)
        {
            Vector3[] corners = new Vector3[4];
            target.GetWorldCorners(corners);
            // Corners 0 and 1 are the bottom-left and top-left world corners, so their y
            // difference is the target's height.
            float targetHeight = Mathf.Abs(corners[0].y - corners[1].y);

            _message.text = message;

            RectTransform rectTransform = (RectTransform) transform;
            rectTransform.position = target.position;
            Vector3 anchoredPosition = rectTransform.anchoredPosition3D;
            // Adds half the height, e.g. 40 for an 80-unit target, to the local anchored position,
            // reaching the target's top edge when its pivot is centred.
            anchoredPosition.y += targetHeight / 2f;
            rectTransform.anchoredPosition3D = anchoredPosition;
            gameObject.SetActive(true);
        }
    }
}
