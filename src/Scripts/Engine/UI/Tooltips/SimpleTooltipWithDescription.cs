/*
 * Shows a tooltip with a product name and description over a target UI rect, and hides it by
 * deactivating its own object. ShowTooltip fills both texts, moves this rect onto the target's
 * position, then raises it by half the target's height before activating.
 */
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Tooltips
{
    public class SimpleTooltipWithDescription : View
    {
        [SerializeField] private TextMeshProUGUI _productName;
        [SerializeField] private TextMeshProUGUI _description;

        public void HideTooltip()
        {
            gameObject.SetActive(false);
        }

        public void ShowTooltip(string productName, string description, RectTransform target)
        {
            Vector3[] corners = new Vector3[4];
            target.GetWorldCorners(corners);
            // World corners run bottom-left, top-left, top-right, bottom-right, so corners 0 and 1
            // give the target's height, and Abs keeps it positive.
            float targetHeight = Mathf.Abs(corners[0].y - corners[1].y);

            _productName.text = productName;
            _description.text = description;

            RectTransform rectTransform = (RectTransform) transform;
            rectTransform.position = target.position;
            Vector3 anchoredPosition = rectTransform.anchoredPosition3D;
            anchoredPosition.y += targetHeight / 2f;
            rectTransform.anchoredPosition3D = anchoredPosition;
            gameObject.SetActive(true);
        }
    }
}
